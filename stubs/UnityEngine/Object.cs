// Stand-in for the Unity engine, the host that loads this game's scripts; it is not rebuilt here.
// Objects, components and messages: the members the scripts call, and the few a host needs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool dead;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.dead ? b is null || b.dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        // Leaves the scene at the end of the frame, with its children.
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

        public static T[] FindObjectsOfType<T>() => Engine.Live().SelectMany(g => g.GetComponents<T>()).ToArray();

        // Copies the whole tree with its components; a field that points inside the tree points at the copy.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here: for a component, the as cast gives null and
            // this throws, while Unity copies that component's object and returns the copy's
            // component.
            foreach (var g in (original as GameObject).Tree())
                foreach (var o in g.components.Prepend<Object>(g))
                    map[o] = (Object)o.MemberwiseClone();
            foreach (var copy in map.Values)
                for (var t = copy.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Remap(f.GetValue(copy), map));
            var root = (GameObject)map[original];
            root.name += "(Clone)";
            root.prefab = false;
            root.transform.parent = null;
            root.transform.position = position;
            root.transform.rotation = rotation;
            Engine.objects.AddRange(root.Tree());
            return (T)(Object)root;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.GetValueOrDefault(o, o);
            if (value is not IList list)
                return value;
            var copy = value is System.Array a ? (IList)a.Clone() : (IList)System.Activator.CreateInstance(value.GetType(), value);
            for (int i = 0; i < copy.Count; i++)
                copy[i] = Remap(copy[i], map);
            return copy;
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, which throws for a tag that is not
        /// defined.
        /// </summary>
        public string tag = "Untagged";
        // Set by the host: a prefab is kept out of the scene, neither updated nor found.
        public bool prefab;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// No OnEnable or OnDisable message is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
        internal GameObject Root() => transform.parent is null ? this : transform.parent.gameObject.Root();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// This is a world position that stays put when the parent moves, unlike Unity, where a
        /// child moves with its parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; internal set; }
        internal List<Transform> children = new List<Transform>();

        public Transform GetChild(int index) => children[index];
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, at = Engine.time + time, every = repeatRate });

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(c => c.owner == this && c.method == methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Step(new Coroutine { owner = this, routine = routine });

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            foreach (var c in gameObject.Tree().SelectMany(g => g.components).ToList())
                Engine.Send(c, methodName);
        }

        public static void print(object message) => System.Console.WriteLine(message);
    }
}
