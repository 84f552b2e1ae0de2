/*
 * Describes one level. Awake counts diamonds from DiamondMain's children, and Start spawns a land
 * mine at each child of LandMinesTransform and parents it there. Levels flagged IsLastLevel skip
 * both steps.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
public class LevelManager : MonoBehaviour
{ public GameObject Door; public Transform DiamondMain; public int DiamondSay; public Transform StartPoint;
  public GameObject Enter; public bool IsLastLevel, IsFirstLevel;
  public Transform LandMinesTransform;
  public Transform NextLevelPos;
  /// <summary>
  /// Awake runs during Instantiate, so GameManager can read DiamondSay right after creating the
  /// level.
  /// </summary>
  void Awake() { if (!IsLastLevel) { DiamondSay = DiamondMain.childCount; } }
  /// <summary>
  /// The count is read before the loop because each spawned mine becomes another child of
  /// LandMinesTransform.
  /// </summary>
  void Start() { if (!IsLastLevel) { int LandMineSay = LandMinesTransform.childCount; for (int i = 0; i < LandMineSay; i++) { GameObject LandMine = Instantiate(GameManager.LandMineST, LandMinesTransform.GetChild(i).position, Quaternion.identity); LandMine.transform.parent = LandMinesTransform; } } }
  void Update() {}
  public void DiamondDelete() { foreach (Transform item in DiamondMain) { item.GetComponent<DiamondScript>().SetInVisible(); } }
}
