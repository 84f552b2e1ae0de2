/*
 * Runs the session. It keeps three instantiated levels in LevelsOnGameST: the one behind, the one
 * being played and the one ahead. Progress and dynamite are restored from PlayerPrefs, and it
 * counts diamonds to open the current level's door. Static copies of its inspector fields let
 * other scripts call ActDiamond, TakeDynamite and ChangeLevel without a reference, so Start must
 * run before those calls. It also drives the tutorial panel, pause, music toggle, exit and
 * game-end UI.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine; using UnityEngine.SceneManagement; using UnityEngine.UI;
public class GameManager : MonoBehaviour
{ public GameObject[] LevelsOnGame, LevelsToCreate;
  public GameObject FinalLevel, txtDoor, Player, Dynamite, Expo, LandMine, Fire;
  public AudioSource Click; public Text txtDynamite, txtDiamond, txtLevel;
  public GameObject pnlGameEnd, pnlPause, pnlExit, pnlTutorial, pnlLeaderBoard, TutPlayer;
  public Toggle Tog;
  Animator TutPlayerAnim;
  public GameObject[] MusicOfer;
  bool IsTutorialOf;

  public static int DiamondSay;
  public static bool IsDoorOpen, IsGameOn, IsPaused;
  /// <summary>
  /// Length of LevelsToCreate; the final level is placed after the last entry.
  /// </summary>
  static int LevelSay;
  /// <summary>
  /// Starting diamond total of the active level, used as the denominator of the diamond counter.
  /// </summary>
  static int FirsDiamondSay;
  public static GameObject Door, txtDoorST, ExpoST, LandMineST;
  public static GameObject[] LevelsOnGameST, LevelsToCreateST;
  public static GameObject FinalLevelST, FireST, ActiveLevel, Manager;
  public static Text txtDynamiteST, txtLevelST;
  public static int LastLevel;
  public static int DynamiteSay;
  /// <summary>
  /// Once true, ActDiamond stops counting, because no level follows.
  /// </summary>
  static bool IsFinal;

  void Awake()
  { TutPlayerAnim = TutPlayer.GetComponent<Animator>();
    // A missing key reads as 0, so the tutorial shows on first launch and is skipped only after a
    // stored 1.
    if (PlayerPrefs.GetInt("IsTutorialOf") != 1) { IsTutorialOf = false; StartCoroutine(_Tutorial()); }
    else { IsTutorialOf = true; }
    // PauseGame sets timeScale to 0, and that value would otherwise carry over into a reloaded
    // scene.
    Time.timeScale = 1;
    LandMineST = LandMine;
  }
  void Start()
  { IsFinal = false; Click = GetComponent<AudioSource>(); IsPaused = false; Manager = gameObject;
    LastLevel = PlayerPrefs.GetInt("LastLevel"); DynamiteSay = PlayerPrefs.GetInt("DynamiteSay");
    LevelsOnGameST = LevelsOnGame; LevelsToCreateST = LevelsToCreate; txtDynamiteST = txtDynamite; txtLevelST = txtLevel; LevelSay = LevelsToCreateST.Length; PrepareStartScene();
    // Slot 1 is always the level being played. IsGameOn stays false during the tutorial until
    // StartHere sets it.
    ActiveLevel = LevelsOnGameST[1]; if (IsTutorialOf) { IsGameOn = true; } else { IsGameOn = false; } IsDoorOpen = false; txtDoorST = txtDoor;
    ExpoST = Expo; DiamondSay = ActiveLevel.GetComponent<LevelManager>().DiamondSay; FirsDiamondSay = DiamondSay;
    Door = ActiveLevel.GetComponent<LevelManager>().Door; Player.transform.position = ActiveLevel.GetComponent<LevelManager>().StartPoint.position;
    // Places the camera 8 units below the player at x 0.
    Camera.main.transform.position = new Vector3(0f, Player.transform.position.y - 8, -10);
    txtDynamiteST.text = DynamiteSay.ToString(""); txtLevelST.text = "Layer " + LastLevel.ToString();
    FireST = Fire; FinalLevelST = FinalLevel;
    if (MusicScript.IsMusic) { MusicScript.LoopMusic.Play(); MusicOfer[0].SetActive(false); MusicOfer[1].SetActive(false); }
    else { MusicOfer[0].SetActive(true); MusicOfer[1].SetActive(true); }
  }
  void Update() {
    txtDiamond.text = DiamondSay.ToString() + "/" + FirsDiamondSay.ToString(); PressBack();
  }
  void PrepareStartScene()
  { if (LastLevel == 0)
    { LevelsOnGameST[0] = Instantiate(LevelsToCreate[0], LevelsToCreate[0].transform.position, Quaternion.identity);
      LevelsOnGameST[1] = Instantiate(LevelsToCreate[1], LevelsToCreate[0].GetComponent<LevelManager>().NextLevelPos.position, Quaternion.identity);
      LevelsOnGameST[2] = Instantiate(LevelsToCreate[2], LevelsToCreate[1].GetComponent<LevelManager>().NextLevelPos.position, Quaternion.identity);
    }
    else if (LastLevel + 2 == LevelSay)
    { LevelsOnGameST[0] = Instantiate(LevelsToCreate[LastLevel], LevelsToCreate[LastLevel - 1].GetComponent<LevelManager>().NextLevelPos.position, Quaternion.identity);
      LevelsOnGameST[1] = Instantiate(LevelsToCreate[LastLevel + 1], LevelsToCreate[LastLevel].GetComponent<LevelManager>().NextLevelPos.position, Quaternion.identity);
      LevelsOnGameST[2] = Instantiate(FinalLevel, LevelsToCreate[LastLevel + 1].GetComponent<LevelManager>().NextLevelPos.position, Quaternion.identity);
    }
    else if (LastLevel + 1 == LevelSay) {
      LevelsOnGameST[0] = Instantiate(LevelsToCreate[LastLevel], LevelsToCreate[LastLevel - 1].GetComponent<LevelManager>().NextLevelPos.position, Quaternion.identity);
      LevelsOnGameST[2] = null;
      LevelsOnGameST[1] = Instantiate(FinalLevel, LevelsToCreate[LastLevel].GetComponent<LevelManager>().NextLevelPos.position, Quaternion.identity); IsFinal = true;
    }
    else { for (int i = 0; i < 3; i++) { LevelsOnGameST[i] = Instantiate(LevelsToCreate[LastLevel + i], LevelsToCreate[LastLevel + i - 1].GetComponent<LevelManager>().NextLevelPos.position, Quaternion.identity); } }
    // The level behind loses its Enter object and has its diamonds hidden, so it serves only as
    // scenery.
    Destroy(LevelsOnGameST[0].GetComponent<LevelManager>().Enter.gameObject); LevelsOnGameST[0].GetComponent<LevelManager>().DiamondDelete(); DynamiteSay = PlayerPrefs.GetInt("DynamiteSay");
    txtDynamiteST.text = DynamiteSay.ToString("");
  }
  /// <summary>
  /// Decrements the remaining count, but the pickup that would reach 0 opens the door by hiding
  /// Door instead. With 3 diamonds, the third pickup sets IsDoorOpen.
  /// </summary>
  public static void ActDiamond() { if (!IsFinal) { if (DiamondSay > 1) { DiamondSay--; } else { IsDoorOpen = true; DiamondSay = 0; Door.SetActive(false); } } }
  /// <summary>
  /// Does nothing at zero; otherwise drops a charge at the player's position and updates the label.
  /// </summary>
  public void PutDynamite() { if (DynamiteSay > 0) { Instantiate(Dynamite, Player.transform.position, Quaternion.identity); DynamiteSay--; txtDynamiteST.text = DynamiteSay.ToString(""); } }
  public static void TakeDynamite(int Say) { DynamiteSay += Say; txtDynamiteST.text = DynamiteSay.ToString(""); }
  /// <summary>
  /// Re-enables the door of the level just left before Door is reassigned. Dynamite is saved here
  /// so PrepareStartScene can restore it. The window then shifts down one slot and the level behind
  /// is destroyed.
  /// </summary>
  public static void ChangeLevel()
  { Door.SetActive(true); IsDoorOpen = false; GameObject OldLevel = LevelsOnGameST[0]; AudioManager.DoorSound.Play(); PlayerPrefs.SetInt("DynamiteSay", DynamiteSay); LevelsOnGameST[0] = LevelsOnGameST[1]; LevelsOnGameST[1] = LevelsOnGameST[2]; Destroy(OldLevel);
    // Uses LastLevel before its increment. With LevelSay 5: LastLevel 2 adds the final level;
    // LastLevel 3 leaves slot 2 null and sets IsFinal; LastLevel 1 adds LevelsToCreate[4].
    if (LastLevel + 3 == LevelSay) { LevelsOnGameST[2] = Instantiate(FinalLevelST, LevelsOnGameST[1].GetComponent<LevelManager>().NextLevelPos.position, Quaternion.identity); }
    else { if (LastLevel + 2 == LevelSay) { LevelsOnGameST[2] = null; IsFinal = true; } else { LevelsOnGameST[2] = Instantiate(LevelsToCreateST[LastLevel + 3], LevelsOnGameST[1].GetComponent<LevelManager>().NextLevelPos.position, Quaternion.identity); } }
    ActiveLevel = LevelsOnGameST[1];
    // The last level has no diamonds and no door, so both counts become 0.
    if (ActiveLevel.GetComponent<LevelManager>().IsLastLevel) { DiamondSay = 0; FirsDiamondSay = DiamondSay; Door = null; }
    else { DiamondSay = ActiveLevel.GetComponent<LevelManager>().DiamondSay; FirsDiamondSay = DiamondSay; Door = ActiveLevel.GetComponent<LevelManager>().Door; }
    // Progress is saved on every level change, so a restart resumes here.
    LastLevel++; PlayerPrefs.SetInt("LastLevel", LastLevel);
    if (ActiveLevel.GetComponent<LevelManager>().IsLastLevel) { txtLevelST.text = "The End"; }
    else { txtLevelST.text = "Layer " + LastLevel.ToString(); }
  }
  /// <summary>
  /// With the toggle on, StartHere stores 1, and the tutorial is skipped on the next launch.
  /// </summary>
  public void SetTutorial() { if (Tog.isOn) { IsTutorialOf = true; } else { IsTutorialOf = false; } }
  public void StartHere()
  { if (IsTutorialOf) { PlayerPrefs.SetInt("IsTutorialOf", 1); } else { PlayerPrefs.SetInt("IsTutorialOf", 0); } Click.Play(); pnlTutorial.SetActive(false); IsGameOn = true; }
  /// <summary>
  /// Plays the walk animation on and off four times, about eight seconds in all; the panel stays
  /// open until StartHere closes it.
  /// </summary>
  IEnumerator _Tutorial()
  { pnlTutorial.SetActive(true); yield return new WaitForSeconds(1f);
    TutPlayerAnim.SetBool("IsWalk", true); yield return new WaitForSeconds(1f); TutPlayerAnim.SetBool("IsWalk", false); yield return new WaitForSeconds(1f);
    TutPlayerAnim.SetBool("IsWalk", true); yield return new WaitForSeconds(1f); TutPlayerAnim.SetBool("IsWalk", false); yield return new WaitForSeconds(1f);
    TutPlayerAnim.SetBool("IsWalk", true); yield return new WaitForSeconds(1f); TutPlayerAnim.SetBool("IsWalk", false); yield return new WaitForSeconds(1f);
    TutPlayerAnim.SetBool("IsWalk", true); yield return new WaitForSeconds(1f); TutPlayerAnim.SetBool("IsWalk", false); yield return new WaitForSeconds(1f);
  }
  /// <summary>
  /// Escape toggles the exit panel when the game-end panel is up. While paused, it closes an open
  /// exit panel or otherwise resumes. In any other state it pauses.
  /// </summary>
  void PressBack() { if (Input.GetKeyDown(KeyCode.Escape)) { if (pnlGameEnd.activeSelf) { TryExit(); } else if (pnlPause.activeSelf) { if (pnlExit.activeSelf) { TryExit(); } else { ResumeGame(); } } else { PauseGame(); } } }
  /// <summary>
  /// The stored IsMusic value is 1 for off, which matches how MusicScript.Awake reads it. Turning
  /// music off stops the pause or game-end track if its panel is open; turning it on starts no
  /// track here.
  /// </summary>
  public void SetMusic()
  { Click.Play(); if (MusicScript.IsMusic) { MusicScript.IsMusic = false; PlayerPrefs.SetInt("IsMusic", 1); MusicOfer[0].SetActive(true); MusicOfer[1].SetActive(true); if (pnlPause.activeSelf) { MusicScript.PauseMusic.Stop(); } if (pnlGameEnd.activeSelf) { MusicScript.GameEndMusic.Stop(); } }
    else { MusicScript.IsMusic = true; PlayerPrefs.SetInt("IsMusic", 0); MusicOfer[0].SetActive(false); MusicOfer[1].SetActive(false); }
  }
  /// <summary>
  /// IsGameOn is cleared at once. The coroutine shows pnlGameEnd after 2 seconds and calls
  /// ReklamGosterInterstitial 1 to 2 seconds later.
  /// </summary>
  public void GameEnd() { StartCoroutine(_GameEnd()); IsGameOn = false; }
  IEnumerator _GameEnd() { if (MusicScript.IsMusic) { MusicScript.LoopMusic.Stop(); MusicScript.GameEndMusic.Play(); } yield return new WaitForSeconds(2f); pnlGameEnd.SetActive(true); yield return new WaitForSeconds(Random.Range(1f, 2f)); GetComponent<ReklamScript>().ReklamGosterInterstitial(); }
  /// <summary>
  /// Reloads the current scene by name; Start then rebuilds all static state from PlayerPrefs.
  /// </summary>
  public void RestartGame() { Click.Play(); SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name); }
  /// <summary>
  /// With timeScale at 0, scaled waits such as WaitForSeconds and physics halt until ResumeGame
  /// sets it back to 1.
  /// </summary>
  public void PauseGame() { Click.Play(); IsPaused = true; Time.timeScale = 0f; pnlPause.SetActive(true); if (MusicScript.IsMusic) { MusicScript.LoopMusic.Pause(); MusicScript.PauseMusic.Play(); } }
  public void SetLeaderBoard() { Click.Play(); if (pnlLeaderBoard.activeSelf) { pnlLeaderBoard.SetActive(false); } else { pnlLeaderBoard.SetActive(true); } }
  public void ResumeGame() { Click.Play(); IsPaused = false; Time.timeScale = 1f; pnlPause.SetActive(false); if (MusicScript.IsMusic) { MusicScript.LoopMusic.Play(); MusicScript.PauseMusic.Stop(); } }
  public void TryExit() { Click.Play(); if (pnlExit.activeSelf) { pnlExit.SetActive(false); } else { pnlExit.SetActive(true); } }
  public void RealExit() { Click.Play(); Application.Quit(); }
}
