/*
 * Exposes this object's three AudioSources as static music tracks and loads the music setting,
 * where a stored 1 means music is off.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
public class MusicScript : MonoBehaviour
{ public AudioSource[] Music; public static AudioSource LoopMusic, GameEndMusic, PauseMusic; public static bool IsMusic;
  void Awake() { Music = GetComponents<AudioSource>(); LoopMusic = Music[0]; GameEndMusic = Music[1]; PauseMusic = Music[2]; if (PlayerPrefs.GetInt("IsMusic") == 1) { IsMusic = false; } else { IsMusic = true; } }
  void Update() {}
}
