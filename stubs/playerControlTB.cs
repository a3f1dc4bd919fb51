// Stand-in for the dragon model's animation script, which is not here: each call plays the dragon's
// clip of that name.
using UnityEngine;

public class playerControlTB : MonoBehaviour
{
    public void Die() => GetComponent<Animation>().Play("Die");
    public void FlyForward() => GetComponent<Animation>().Play("FlyForward");
    public void FlyFlameAttack() => GetComponent<Animation>().Play("FlyFlameAttack");
}
