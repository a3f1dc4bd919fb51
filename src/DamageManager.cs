using UnityEngine;

public class DamageManager : MonoBehaviour
{
    // A civilian's health, which the dragons' flame lowers.
    public float hp = 100;

    // This runs after the frame's Invoke calls, so a civilian burnt to 0 is gone before the next frame.
    void LateUpdate()
    {
        if (hp <= 0)
        {
            Destroy(gameObject);
        }
    }
}
