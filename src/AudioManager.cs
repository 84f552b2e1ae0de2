/*
 * Publishes this object's AudioSource components as static fields, so other scripts can play
 * sounds without holding a reference.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
public class AudioManager : MonoBehaviour
{ public AudioSource[] Aud; public static AudioSource SoilSound, DashHit, ExpoSound, DiamondSound, DoorSound, Huh1, Huh2;
  /// <summary>
  /// Fields are filled in component order, so the object needs at least seven AudioSources arranged
  /// in this sequence.
  /// </summary>
  private void Awake() { Aud = GetComponents<AudioSource>(); SoilSound = Aud[0]; DashHit = Aud[1]; ExpoSound = Aud[2]; DiamondSound = Aud[3]; DoorSound = Aud[4]; Huh1 = Aud[5]; Huh2 = Aud[6]; }
  void Update() {}
}
