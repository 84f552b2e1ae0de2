/*
 * Trigger on a child of a falling body. If the player touches it while the parent falls faster
 * than 4 units per second, the player is killed with an explosion. Otherwise the parent stops
 * falling while the player stays inside.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
public class PaterScript : MonoBehaviour
{ Rigidbody2D DashRgd;
  void Start() { DashRgd = transform.parent.GetComponent<Rigidbody2D>(); }
  void Update() {}
  void OnTriggerEnter2D(Collider2D col)
  { if (col.name == "Player")
    { if (transform.parent.GetComponent<Rigidbody2D>().velocity.y < -4)
      { if (GameManager.IsGameOn)
        { DashRgd.AddForce(Vector2.up * 75); GameObject ExpoAnim = Instantiate(GameManager.ExpoST, col.transform.position, Quaternion.identity); Destroy(ExpoAnim, 3f);
          AudioManager.ExpoSound.Play(); GameManager.IsGameOn = false; col.GetComponent<PlayerScript>().Dead();
        }
      }
      else { DashRgd.gravityScale = 0; }
    }
    // Plays the hit sound only when the parent's vertical speed exceeds 2 in either direction.
    if (col.tag == "Dash") { if (Mathf.Abs(transform.parent.GetComponent<Rigidbody2D>().velocity.y) > 2) { AudioManager.DashHit.Play(); } }
  }
  void OnTriggerExit2D(Collider2D col) { if (col.name == "Player") { DashRgd.gravityScale = 1; } }
}
