/*
 * Drives a dynamite or land mine charge. With IsDynamite set, it counts down five seconds on its
 * TextMesh and then explodes. Exp breaks nearby soil, kills the player within radius 1, and chains
 * into other land mines before spawning the explosion effect and sound.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
public class DynamiteScript : MonoBehaviour
{ float t; public TextMesh txt; public Collider2D[] BombCol; public bool IsDynamite; bool IsExpo;
  void Start() { t = 5; IsExpo = false; }
  /// <summary>
  /// The count is truncated, so t at 4.7 shows 4. Without IsDynamite the object never counts down
  /// and explodes only when Exp is called.
  /// </summary>
  void Update() { if (IsDynamite) { if (t > 0) { txt.text = ((int)t).ToString(); t -= Time.deltaTime; } else { Exp(); } } }
  public void Exp() {
    // IsExpo is set before the scan so that a chained mine overlapping back onto this one skips
    // it, which stops endless recursion.
    IsExpo = true; BombCol = Physics2D.OverlapCircleAll(transform.position, 1f);
    foreach (Collider2D col in BombCol) {
      if (col.gameObject.tag == "Soil" && col.gameObject.GetComponent<SoilScript>().IsExpo == false) col.gameObject.GetComponent<SoilScript>().AddPart();
      if (col.gameObject.name == "Player") { GameManager.IsGameOn = false; col.GetComponent<PlayerScript>().Dead(); }
      if (col.gameObject.tag == "LandMine" && col.gameObject != gameObject && col.GetComponent<DynamiteScript>().IsExpo == false) col.GetComponent<DynamiteScript>().Exp();
    }
    GameObject ExpoAnim = Instantiate(GameManager.ExpoST, transform.position, Quaternion.identity); AudioManager.ExpoSound.Play(); Destroy(ExpoAnim, 3f); Destroy(gameObject);
  }
  /// <summary>
  /// Clearing isTrigger on the first touch with any of these tags makes the charge collide solidly
  /// with them instead of passing through.
  /// </summary>
  void OnTriggerEnter2D(Collider2D col) { if (col.tag == "Soil" || col.tag == "LandMine" || col.tag == "Brick" || col.tag == "Dash" || col.tag == "Diamond") { GetComponent<BoxCollider2D>().isTrigger = false; } }
}
