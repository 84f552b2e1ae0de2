/*
 * Handles a diamond pickup: it reports to GameManager, briefly shows the door text if the door is
 * now open, and plays its Taken animation before removal two seconds later.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
public class DiamondScript : MonoBehaviour
{ Animator Anim; public bool IsTaken;
  void Start() { IsTaken = false; Anim = GetComponent<Animator>(); }
  void Update() {}
  /// <summary>
  /// ActDiamond runs before the IsDoorOpen check, so the pickup that opens the door also shows the
  /// text.
  /// </summary>
  public void Taken() { GameManager.ActDiamond(); if (GameManager.IsDoorOpen) { StartCoroutine(_txt()); } IsTaken = true; GetComponent<BoxCollider2D>().isTrigger = true; GetComponent<Rigidbody2D>().gravityScale = 0; Anim.SetTrigger("Taken"); Destroy(gameObject, 2f); }
  IEnumerator _txt() { GameManager.txtDoorST.SetActive(true); yield return new WaitForSeconds(1f); GameManager.txtDoorST.SetActive(false); }
  /// <summary>
  /// Hides the sprite and first child without destroying the object, so its collider and body
  /// remain.
  /// </summary>
  public void SetInVisible() { GetComponent<SpriteRenderer>().enabled = false; transform.GetChild(0).gameObject.SetActive(false); }
}
