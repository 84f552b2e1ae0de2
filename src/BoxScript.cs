/*
 * When Take is called, releases Say copies of the Taken prefab one every half second, each flung
 * upward with spin and removed after a second, then destroys the box.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
public class BoxScript : MonoBehaviour
{ public GameObject Taken; public int Say; public bool IsTaken;
  void Start() { IsTaken = false; }
  void Update() {}
  public void Take() { StartCoroutine(_Take()); }
  /// <summary>
  /// With Say at 3 the box lasts about 1.5 seconds; with Say at 0 the loop is skipped and the box
  /// is destroyed at once.
  /// </summary>
  IEnumerator _Take() { IsTaken = true; for (int i = 0; i < Say; i++) { yield return new WaitForSeconds(0.5f); GameObject CreTaken = Instantiate(Taken, transform.position, Quaternion.identity); CreTaken.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-200, 200), Random.Range(100, 200))); CreTaken.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-2f, 2f)); Destroy(CreTaken, 1f); } Destroy(gameObject); }
}
