/*
 * Gives a spawned debris piece a random scale of 0.8 to 1.2, a random rotation and an upward kick,
 * then destroys it after 1 to 2.5 seconds.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
public class PartScript : MonoBehaviour
{ Rigidbody2D Rgd;
  void Start() { float SetScal = Random.Range(0.8f, 1.2f); transform.localScale = new Vector2(SetScal, SetScal); transform.Rotate(0f, 0f, Random.Range(0f, 360f)); Rgd = GetComponent<Rigidbody2D>(); Rgd.AddForce(new Vector2(Random.Range(-100, 100), Random.Range(200, 400))); Rgd.AddTorque(Random.Range(-1f, 1f)); Destroy(gameObject, Random.Range(1f, 2.5f)); }
  void Update() {}
}
