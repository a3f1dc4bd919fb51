using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecalDestroyer : MonoBehaviour {
  public float lifeTime = 5.0f;

  /// <summary>
  /// The object removes itself after lifeTime seconds of scaled time, so pauses delay it.
  /// </summary>
  IEnumerator Start () {
    // wait some seconds
    yield return new WaitForSeconds (lifeTime);
    // destroy this gameobject
    Destroy (gameObject);
  }
}
