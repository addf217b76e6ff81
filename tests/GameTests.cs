/*
 * Plays the menu and level scripts end to end through Host, as a player would. Each test builds
 * scene 0, types button calls and trigger entries, and checks panels, saved settings, script
 * fields and printed lines. Sounds, ads and opened links show up only as printed lines, so
 * standard output is captured and counted. PlayerPrefs, Time and the scripts' statics are shared
 * by the whole process, so only what the constructor resets starts fresh.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts as the example joins them: its scene builders, the stand-in's player loop, presses
// on the buttons on screen and trigger entries through the car. One class, so one test at a time.
public class GameTests {
	StringWriter output = new StringWriter ();
	/// <summary>
	/// These read the scripts' static instance fields and are used only after a frame has built the
	/// matching scene.
	/// </summary>
	mainmenu Menu { get { return mainmenu.instance; } }
	gameplay Game { get { return gameplay.instance; } }

	// Fresh settings and statics; each test opens the menu itself.
	public GameTests () {
		PlayerPrefs.DeleteAll ();
		// These statics outlive scene loads, because Frame clears objects but not static fields.
		// Without this reset one test's quit or menu choices would carry into the next.
		PlayerLoop.quit = false;
		mainmenu.currentlevel = 1;
		mainmenu.currentCar = 0;
		mainmenu.levleselect = mainmenu.modeselect = false;
		Console.SetOut (output);
		// The player log goes to the error stream and is dropped.
		Console.SetError (TextWriter.Null);
	}

	/// <summary>
	/// Each line is one Host.Do. A line with no matching button only prints a message, and the
	/// assertions that follow catch it.
	/// </summary>
	void Play (params string[] lines) {
		foreach (string line in lines) {
			Host.Do (line);
		}
	}

	/// <summary>
	/// Play opens car selection, Carselection with car 0 opens level selection, and the level
	/// button loads scene 2 in the frame that Do runs after the press.
	/// </summary>
	void ToLevel (int level) {
		Host.Start ();
		Play ("Buttons play", "Carselection", "levelselection " + level);
	}

	void ToRace () {
		Host.Start ();
		Play ("Buttons play", "Carselection", "Buttons RaceBtn");
	}

	/// <summary>
	/// Level 1 has four checkpoints, and each entry reaches the one currently shown, so the fourth
	/// entry completes the level.
	/// </summary>
	void WinLevel1 () {
		Play ("enter CheckPoint", "enter CheckPoint", "enter CheckPoint", "enter CheckPoint");
	}

	/// <summary>
	/// Reads activeSelf, not activeInHierarchy, so a child counts as shown even under a hidden
	/// parent.
	/// </summary>
	bool[] Shown (GameObject holder) {
		return holder.transform.Cast<Transform> ().Select (child => child.gameObject.activeSelf).ToArray ();
	}

	string[] Lines () {
		return output.ToString ().Split ('\n');
	}

	int Count (string line) {
		return Lines ().Count (l => l == line);
	}

	[Fact]
	public void MenuOpensFromSavedSettings () {
		PlayerPrefs.SetInt ("coins", 300);
		PlayerPrefs.SetInt ("Car2", 1);
		PlayerPrefs.SetInt ("sound", 1);
		PlayerPrefs.SetInt ("level", 3);
		Host.Start ();
		Assert.True (Menu.mainPanel.activeSelf);
		Assert.Equal ("300", Menu.TotalCoins.text);
		Assert.True (Menu.lockButton1.activeSelf);
		Assert.False (Menu.lockButton2.activeSelf);
		Assert.Equal ("off", Menu.soundBtn.GetComponent<Image> ().sprite.name);
		Assert.True (AudioListener.pause);
		Assert.True (Menu.lvls.transform.GetChild (3).GetComponent<Button> ().interactable);
		Assert.False (Menu.lvls.transform.GetChild (4).GetComponent<Button> ().interactable);
	}

	[Theory]
	[InlineData (true, false)]
	[InlineData (false, true)]
	public void ReturnFlagsPickThePanelOnce (bool levels, bool modes) {
		mainmenu.levleselect = levels;
		mainmenu.modeselect = modes;
		Host.Start ();
		Assert.False (Menu.mainPanel.activeSelf);
		Assert.Equal (levels, Menu.LevelSelectionPanel.activeSelf);
		Assert.Equal (modes, Menu.ModePanel.activeSelf);
		Host.Start ();
		Assert.True (Menu.mainPanel.activeSelf);
		Assert.False (Menu.ModePanel.activeSelf);
	}

	[Fact]
	public void MenuNavigation () {
		mainmenu.modeselect = true;
		Host.Start ();
		Play ("Buttons back");
		Assert.True (Menu.CarSelectionPanel.activeSelf);
		Assert.False (Menu.ModePanel.activeSelf);
		Play ("Carselection", "Buttons back");
		Assert.True (Menu.CarSelectionPanel.activeSelf);
		Assert.False (Menu.LevelSelectionPanel.activeSelf);
		Play ("Buttons back");
		Assert.True (Menu.mainPanel.activeSelf);
		Play ("Buttons back");
		Assert.True (Menu.quitPanel.activeSelf);
		Assert.False (Menu.mainPanel.activeSelf);
		Play ("Buttons quitNo", "Buttons play");
		Assert.True (Menu.CarSelectionPanel.activeSelf);
		Assert.False (PlayerLoop.quit);
		Play ("Buttons back", "Buttons back", "Buttons quitYes");
		Assert.True (PlayerLoop.quit);
	}

	[Fact]
	public void CarBrowsingWrapsOverFourCars () {
		Host.Start ();
		Play ("Buttons play", "leftRight left");
		Assert.Equal (new[] { false, false, false, true }, Shown (Menu.cars));
		Assert.True (Menu.BuyButton.activeSelf);
		Assert.False (Menu.playButtonCar.activeSelf);
		Play ("leftRight right");
		Assert.Equal (new[] { true, false, false, false }, Shown (Menu.cars));
		Assert.True (Menu.playButtonCar.activeSelf);
		Assert.False (Menu.BuyButton.activeSelf);
	}

	[Fact]
	public void BuyingACar () {
		PlayerPrefs.SetInt ("coins", 600);
		Host.Start ();
		Play ("Buttons play", "leftRight right", "Buttons Buy");
		Assert.Equal (400, PlayerPrefs.GetInt ("coins"));
		Assert.Equal ("400", Menu.ScoreText.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("Car1"));
		Assert.False (Menu.lockButton1.activeSelf);
		Assert.True (Menu.playButtonCar.activeSelf);
		Play ("leftRight right", "leftRight right", "Buttons Buy");
		Assert.True (Menu.notEnoughCoinsPanel.activeSelf);
		Assert.Equal (400, PlayerPrefs.GetInt ("coins"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Car3"));
		Play ("Buttons Ok");
		Assert.False (Menu.notEnoughCoinsPanel.activeSelf);
	}

	[Fact]
	public void SoundOnAndOffIsSaved () {
		Host.Start ();
		Play ("Buttons sound");
		Assert.Equal ("off", Menu.soundBtn.GetComponent<Image> ().sprite.name);
		Assert.Equal (1, PlayerPrefs.GetInt ("sound"));
		Assert.True (AudioListener.pause);
		Play ("Buttons sound");
		Assert.Equal ("on", Menu.soundBtn.GetComponent<Image> ().sprite.name);
		Assert.Equal (0, PlayerPrefs.GetInt ("sound"));
		Assert.False (AudioListener.pause);
	}

	[Fact]
	public void StoreLinksOpen () {
		Host.Start ();
		Play ("Buttons rateUs", "GifCycle", "GifTrain");
		string[] opened = Lines ().Where (l => l.StartsWith ("open: https://play.google.com/store/apps/details?id=")).Distinct ().ToArray ();
		Assert.Equal (3, opened.Length);
	}

	[Theory]
	[InlineData ("levelselection 1")]
	[InlineData ("Buttons RaceBtn")]
	public void TheChosenCarIsDriven (string choice) {
		PlayerPrefs.SetInt ("Car2", 1);
		Host.Start ();
		Play ("Buttons play", "leftRight right", "leftRight right", "Carselection");
		Assert.True (Menu.LevelSelectionPanel.activeSelf);
		Play (choice);
		Assert.Equal (new[] { false, false, true, false }, Shown (Game.cars));
	}

	[Fact]
	public void ChoosingALevelLoadsIt () {
		PlayerPrefs.SetInt ("level", 2);
		Host.Start ();
		Play ("Buttons play", "Carselection");
		Host.Press ("levelselection 3");
		Assert.True (Menu.LoadingScreenPanel.activeSelf);
		Assert.Equal (1, Count ("ad: ShowInterstitial"));
		Host.Wait (Host.Step);
		Assert.Equal (2, Application.loadedLevel);
		Assert.Equal ("01:20", Game.timeText.text);
		Assert.Equal ("5", Game.CheckPointText.text);
		Assert.Equal (Game.positions [2].transform.position, Game.players.transform.position);
		Assert.Equal (new[] { false, false, true }, Shown (Game.checkPointLevel).Take (3));
	}

	[Fact]
	public void CountdownFailsOnceAtZero () {
		ToLevel (1);
		Game.timer = 125.7f;
		Host.Wait (Host.Step);
		Assert.Equal ("02:05", Game.timeText.text);
		Game.timer = 1;
		Host.Wait (2);
		Assert.True (Game.FailPannel.activeSelf);
		Assert.False (Game.GamePlayPannel.activeSelf);
		Assert.Equal (0, Time.timeScale);
		Host.Wait (1);
		Assert.Equal (1, Count ("sound: fail"));
	}

	[Fact]
	public void CheckpointsPayAndTheLastWins () {
		PlayerPrefs.SetInt ("coins", 100);
		ToLevel (1);
		Transform group = Game.checkPointLevel.transform.GetChild (0);
		Play ("enter CheckPoint");
		Assert.Equal (150, PlayerPrefs.GetInt ("coins"));
		Assert.Equal ("50", Game.ScoreText.text);
		Assert.Equal ("3", Game.CheckPointText.text);
		Assert.Equal (new[] { false, true, false, false }, Shown (group.gameObject));
		Play ("enter CheckPoint", "enter CheckPoint", "enter CheckPoint");
		Assert.Equal (300, PlayerPrefs.GetInt ("coins"));
		Assert.True (Game.completePannel.activeSelf);
		Assert.False (Game.GamePlayPannel.activeSelf);
		Assert.Equal (1, PlayerPrefs.GetInt ("level"));
		Assert.False (group.GetChild (3).GetComponent<Collider> ().enabled);
		Assert.False (GameObject.FindGameObjectWithTag ("Cam").GetComponent<RCCCarCamera> ().enabled);
		Assert.False (GameObject.FindGameObjectWithTag ("Cam").GetComponent<RCCCamManager> ().enabled);
		Assert.False (Game.players.transform.GetChild (0).gameObject.activeSelf);
	}

	[Fact]
	public void WinningAnEarlierLevelKeepsTheUnlock () {
		PlayerPrefs.SetInt ("level", 5);
		ToLevel (1);
		WinLevel1 ();
		Assert.Equal (5, PlayerPrefs.GetInt ("level"));
	}

	[Fact]
	public void TheArrowFacesTheLiveCheckpoint () {
		ToLevel (1);
		Play ("enter CheckPoint");
		Transform arrow = Game.checkpoints.transform.GetChild (0);
		Vector3 d = Game.checkPointLevel.transform.GetChild (0).GetChild (1).position - arrow.position;
		Assert.Equal (Math.Atan2 (d.x, d.z) * 180 / Math.PI, arrow.rotation.eulerAngles.y, 3);
	}

	[Fact]
	public void PauseStopsTheGameAndResumeGoesOn () {
		ToLevel (1);
		Play ("GamePauseButton");
		Assert.True (Game.PausePannel.activeSelf);
		Assert.Equal (0, Time.timeScale);
		float timer = Game.timer;
		Host.Wait (3);
		Assert.Equal (timer, Game.timer);
		Play ("resumeButton");
		Assert.False (Game.PausePannel.activeSelf);
		Assert.Equal (1, Time.timeScale);
		Assert.True (Game.timer < timer);
	}

	[Fact]
	public void AfterALevel () {
		ToLevel (1);
		WinLevel1 ();
		Play ("Restart");
		Assert.Equal (2, Application.loadedLevel);
		Assert.True (Game.GamePlayPannel.activeSelf);
		Assert.Equal ("4", Game.CheckPointText.text);
		WinLevel1 ();
		Play ("NextButton");
		Assert.Equal (1, Application.loadedLevel);
		Assert.True (Menu.LevelSelectionPanel.activeSelf);
		Play ("levelselection 2", "GamePauseButton", "MainMenu");
		Assert.Equal (0, Application.loadedLevel);
		Assert.True (Menu.mainPanel.activeSelf);
	}

	[Fact]
	public void RaceSetsUpAndTheFinishWins () {
		ToRace ();
		Assert.True (Game.OppCars.activeSelf);
		Assert.False (Game.checkpoints.activeSelf);
		Assert.False (Game.PauseButton.activeSelf);
		Assert.Equal (Game.RaceCubePos.transform.position, Game.players.transform.position);
		Assert.Equal (0, PlayerPrefs.GetInt ("raceMode"));
		Host.Wait (10);
		Assert.InRange (Game.timer, 8989, 8991);
		Play ("enter finish");
		Assert.True (Game.RaceWinPannel.activeSelf);
		Assert.False (Game.players.transform.GetChild (0).gameObject.activeSelf);
		Assert.False (GameObject.FindGameObjectWithTag ("Cam").GetComponent<RCCCarCamera> ().enabled);
	}

	[Fact]
	public void RacePauseResumeAndRestart () {
		ToRace ();
		Play ("RacePauseBtn");
		Assert.True (Game.RacePausePanel.activeSelf);
		Assert.Equal (0, Time.timeScale);
		Play ("RaceResume");
		Assert.False (Game.RacePausePanel.activeSelf);
		Assert.Equal (1, Time.timeScale);
		Game.players.transform.position = new Vector3 (5, 0, 5);
		Play ("RacePauseBtn", "RaceRestart");
		Assert.Equal (Game.RaceCubePos.transform.position, Game.players.transform.position);
		Assert.False (Game.readySetGoImage.activeSelf);
		Host.Wait (1);
		Assert.True (Game.readySetGoImage.activeSelf);
		Assert.NotEqual (Game.o1.transform.position, GameObject.FindGameObjectWithTag ("oc1").transform.position);
		Host.Wait (1.1f);
		Assert.Equal (Game.o1.transform.position, GameObject.FindGameObjectWithTag ("oc1").transform.position);
		Assert.Equal (Game.o3.transform.position, GameObject.FindGameObjectWithTag ("oc3").transform.position);
	}

	[Fact]
	public void AfterARace () {
		ToRace ();
		Play ("enter finish", "racemoderestartBtn");
		Assert.Equal (2, Application.loadedLevel);
		Assert.False (Game.RaceWinPannel.activeSelf);
		Assert.True (Game.OppCars.activeSelf);
		Play ("enter finish", "NextRaceButton");
		Assert.Equal (1, Application.loadedLevel);
		Assert.True (Menu.ModePanel.activeSelf);
	}

	[Theory]
	[InlineData (0)]
	[InlineData (1)]
	public void AdsAroundALevelUnlessRemoved (int removeads) {
		PlayerPrefs.SetInt ("removeads", removeads);
		ToLevel (1);
		Play ("GamePauseButton", "resumeButton");
		WinLevel1 ();
		Play ("Restart");
		Host.Wait (121);
		Assert.True (Game.FailPannel.activeSelf);
		foreach (string ad in new[] { "ShowInterstitial", "ShowUnityHeyzappapplovinStartappadmob", "ShowUnityAdmobStartapp", "ShowHeyzappAmobStartapp" }) {
			Assert.Equal (removeads == 0 ? 1 : 0, Count ("ad: " + ad));
		}
	}
}
