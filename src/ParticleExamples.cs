/*
 * Inspector-serialized record for one particle example: text, prefab, weapon-effect flag, spawn
 * position and rotation.
 */
using UnityEngine;

[System.Serializable]
public class ParticleExamples {
  public string title;
  [TextArea]
  public string description;

  public bool isWeaponEffect;
  public GameObject particleSystemGO;
  public Vector3 particlePosition;
  public Vector3 particleRotation;
}
