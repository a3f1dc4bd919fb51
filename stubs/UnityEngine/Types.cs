// Stand-in for the Unity engine, the host that loads this game's scripts; it is not rebuilt here.
// Math, audio, animation and the other small types the scripts use. Art and sound are placeholders.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var d = target - current;
            var dist = Distance(target, current);
            if (dist <= maxDistanceDelta)
                return target;
            var k = maxDistanceDelta / dist;
            return new Vector3(current.x + d.x * k, current.y + d.y * k, current.z + d.z * k);
        }

        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public struct Quaternion
    {
        System.Numerics.Quaternion q;

        public static Quaternion identity => new Quaternion { q = System.Numerics.Quaternion.Identity };

        // Forward is +z and up is +y, as in Unity.
        public static Quaternion LookRotation(Vector3 forward) => new Quaternion
        {
            q = System.Numerics.Quaternion.CreateFromYawPitchRoll(
                MathF.Atan2(forward.x, forward.z), -MathF.Atan2(forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)), 0)
        };

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
            new Quaternion { q = System.Numerics.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0f, 1f)) };
    }

    public static class Mathf
    {
        public static float Floor(float f) => MathF.Floor(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        // The maximum is left out.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioClip : Object { }
    public class Texture : Object { }
    public class Sprite : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        /// <summary>
        /// Plays nothing, whereas Unity would start playing clip.
        /// </summary>
        public void Play() { }
    }

    public class Animation : Component
    {
        string playing;
        public void Play(string animation) => playing = animation;
        /// <summary>
        /// Nothing here ends a clip, so this stays true for the last clip started. In Unity it
        /// turns false once a non-looping clip finishes.
        /// </summary>
        public bool IsPlaying(string name) => playing == name;
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class SkinnedMeshRenderer : Component
    {
        Material own;
        // Each renderer gets its own copy, as Unity's material does.
        public Material material => own ??= new Material();
    }

    public enum SendMessageOptions { DontRequireReceiver }

    public class SerializeField : Attribute { }
    public class TextAreaAttribute : Attribute { }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public bool interactable = true;
        // For the host: what pressing the button calls.
        public Action onClick;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text;
    }
}
