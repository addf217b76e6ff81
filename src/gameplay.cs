/*
 * Runs one level scene in either a checkpoint mode against a countdown or a race mode with
 * opponent cars enabled, chosen in Start by the stored "raceMode" key. Start reads the static
 * choices mainmenu.currentlevel and mainmenu.currentCar to pick the timer, checkpoint count,
 * checkpoint group and spawn point. Update counts the timer down while the gameplay panel is
 * active and opens the fail panel once it reaches zero. Trigger contacts advance checkpoints and
 * coins until GameWinPanel runs, or call RaceWin on a "finish" collider. The button handlers swap
 * panels, set Time.timeScale, call the ad manager and reload scenes by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class gameplay : MonoBehaviour {
	/// <summary>
	/// Assigned in Start, so it stays null until the first gameplay Start has run.
	/// </summary>
	public static gameplay instance;
	public GameObject completePannel;
	[SerializeField]
	GameObject checkPointParent;
	public GameObject checkPointLevel;
	public GameObject GamePlayPannel;
	public GameObject RaceWinPannel;
	public GameObject RacePausePanel;
	public GameObject RacePauseButton;
	public GameObject PauseButton;
	public GameObject cars;
	public GameObject FailPannel;
	public GameObject PausePannel;
	/// <summary>
	/// Counts checkpoints touched. It is also the position of the child currently shown in
	/// checkPointParent.
	/// </summary>
	int index;
	public GameObject players;
	public GameObject[] positions;
	public bool cambool = false;
	/// <summary>
	/// Static total for this run. Only the checkpoint branch of Start resets it to 0.
	/// </summary>
	public static int coins;
	public Text ScoreText;
	public Text timeText;
	/// <summary>
	/// Seconds left on the countdown. Race mode sets it to 9000, which is 150 minutes and displays
	/// as 150:00.
	/// </summary>
	public float timer;
	float offset;
	public AudioSource audio;
	public AudioClip Buttonaudiclip;
	public AudioClip completeaudiclip;
	public AudioClip failaudiclip;
	public AudioClip CheckPointaudiclip;
	public bool fuelloow;
	/// <summary>
	/// Keeps the time-out from opening the fail panel more than once.
	/// </summary>
	public bool timebool = true;
	/// <summary>
	/// Checkpoints left as shown in CheckPointText. OnTriggerEnter lowers it only while a next
	/// checkpoint exists.
	/// </summary>
	public int checkpointcount=0;
	public Text CheckPointText ;
	public GameObject OppCars;
	public GameObject RaceCubePos, o1, o2, o3;
	public GameObject checkpoints, RaceLaptime;
	public GameObject readySetGoImage,raceModelevel,coinsImage;
	public GameObject A1, A2, A3, A4;
	// Use this for initialization
	void Start () {
		// Time.timeScale is global and survives scene loads, and the pause and fail panels leave
		// it at 0.
		Time.timeScale = 1;
		instance = this;
		// Shows the car chosen in the menu, in both modes.
		cars.transform.GetChild (mainmenu.currentCar).gameObject.SetActive (true);
		// Set by mainmenu before the load or by racemoderestartBtn. It is cleared below, so a
		// plain reload of this scene starts checkpoint mode.
		if (PlayerPrefs.GetInt ("raceMode") == 1) {
			print ("raceMode On");
			readySetGoImage.SetActive (true);
			raceModelevel.SetActive (true);
			coinsImage.SetActive (false);
			checkpoints.SetActive (false);
			PauseButton.SetActive (false);
			A1.SetActive (false);
			A2.SetActive (false);
			A3.SetActive (false);
			A4.SetActive (false);
			OppCars.SetActive (true);
			GameObject.FindGameObjectWithTag ("cars").transform.position = RaceCubePos.transform.position;
			checkpointcount = 1;
			timer = 9000;
			RaceLaptime.SetActive (false);
			PlayerPrefs.SetInt ("raceMode", 0);

		} else {
			RacePauseButton.SetActive (false);
			OppCars.SetActive (false);
			fuelloow = false;
			// currentlevel is 1-based, and subtracting 1 gives the row used here and the child
			// index in checkPointLevel and positions. For level 3 the row is 2: 80 seconds and 5
			// checkpoints. Levels outside 1 to 15 keep the serialized timer and checkpointcount.
			if (mainmenu.currentlevel - 1 == 0) {
				timer = 120;
				checkpointcount = 4;
			}
			else if (mainmenu.currentlevel - 1 == 1) {
				timer = 110;
				checkpointcount = 5;
			}
			else if (mainmenu.currentlevel - 1 == 2) {
				timer = 80;
				checkpointcount = 5;
			}
			else if (mainmenu.currentlevel - 1 == 3) {
				timer = 60;
				checkpointcount = 4;
			}
			else if (mainmenu.currentlevel - 1 == 4) {
				timer = 60;
				checkpointcount = 6;
			}
			else if (mainmenu.currentlevel - 1 == 5) {
				timer = 80;
				checkpointcount = 7;
			}
			else if (mainmenu.currentlevel - 1 == 6) {
				timer = 100;
				checkpointcount = 8;
			}
			else if (mainmenu.currentlevel - 1 == 7) {
				timer = 100;
				checkpointcount = 9;
			}
			else if (mainmenu.currentlevel - 1 == 8) {
				timer = 100;
				checkpointcount = 11;
			}
			else if (mainmenu.currentlevel - 1 == 9) {
				timer = 120;
				checkpointcount = 12;
			}
			else if (mainmenu.currentlevel - 1 == 10) {
				timer = 90;
				checkpointcount = 8;
			}
			else if (mainmenu.currentlevel - 1 == 11) {
				timer = 80;
				checkpointcount = 8;
			}
			else if (mainmenu.currentlevel - 1 == 12) {
				timer = 60;
				checkpointcount = 7;
			}
			else if (mainmenu.currentlevel - 1 == 13) {
				timer = 80;
				checkpointcount = 9;
			}
			else if (mainmenu.currentlevel - 1 == 14) {
				timer = 80;
				checkpointcount = 7;
			}
			Screen.sleepTimeout |= SleepTimeout.NeverSleep;
			coins = 0;
			cambool = false;
			index = 0;
			ScoreText.text = coins.ToString ();
			CheckPointText.text = checkpointcount.ToString ();
			// OnTriggerEnter reveals this group's children one at a time, showing the next child
			// and hiding the one just touched.
			checkPointParent = checkPointLevel.transform.GetChild (mainmenu.currentlevel - 1).gameObject;
			checkPointParent.SetActive (true);
			players.transform.position = positions [mainmenu.currentlevel - 1].transform.position;
			players.transform.rotation = positions [mainmenu.currentlevel - 1].transform.rotation;
			print (checkPointParent.transform.childCount);
		}
		AdsManager.Instance.Nativealargedestroy();
		AdsManager.Instance.NativeaSmalldestroy();
	}
	void Update () {
		// For timer 125.7, minutes is 2 and seconds is FloorToInt(5.7) = 5, shown as "02:05".
		int minutes = Mathf.FloorToInt (timer / 60f);
		int seconds = Mathf.FloorToInt (timer-minutes*60);
		timeText.text = "" + string.Format ("{00:00}:{01:00}",minutes,seconds);

		// The countdown runs only while the gameplay panel is shown, so the pause, win and fail
		// panels, which all hide it, stop the clock.
		if (GamePlayPannel.active) {
			timer -= Time.deltaTime;
			print ("not working");
		} else{
			print ("game play is not active");
		}
		// Once time is up, timeScale is forced to 0 every frame. The fail panel opens only on the
		// first such frame.
		if (timer <= 0) {
			if (timebool) {
				GameFailPanel ();
				print ("time over");
				timebool = false;
			}
			print ("Game over ");
			Time.timeScale = 0;
		}
		print (timer + " time Left");
	}
	public void Restart(){
		AdsManager.Instance.Nativealargedestroy();
		AdsManager.Instance.NativeaSmalldestroy();
		audio.PlayOneShot (Buttonaudiclip , 1f);
		// Start cleared raceMode, so this reload always comes back in checkpoint mode.
		Application.LoadLevel (Application.loadedLevel);
	}
	public void MainMenu(){
		audio.PlayOneShot (Buttonaudiclip , 1f);
		AdsManager.Instance.nativeadddestroy();
		Application.LoadLevel (0);
	}
	public void NextButton(){
		AdsManager.Instance.nativeadddestroy();
		AdsManager.Instance.NativeaSmalldestroy();
		
		audio.PlayOneShot (Buttonaudiclip , 1f);
		// mainmenu.Start reads this static flag to open level selection directly, then clears it.
		mainmenu.levleselect = true;
		Application.LoadLevel (1);
	}
	public void NextRaceButton(){
		AdsManager.Instance.nativeadddestroy();
		AdsManager.Instance.NativeaSmalldestroy();
		audio.PlayOneShot (Buttonaudiclip , 1f);
		mainmenu.modeselect = true;
        Application.LoadLevel(1);
    }
	public void GameWinPanel(){
		audio.PlayOneShot (completeaudiclip , 1f);
		// "level" holds the highest completed level. mainmenu enables level buttons 0 through that
		// value, so completing level 3 enables four buttons.
		if (mainmenu.currentlevel >= PlayerPrefs.GetInt ("level")) {
			PlayerPrefs.SetInt ("level", mainmenu.currentlevel);
		}
		completePannel.SetActive (true);
		GamePlayPannel.SetActive (false);
		print ("Level Complete");
		// Unlike GameFailPanel, a win leaves Time.timeScale at 1. The countdown stops only because
		// the gameplay panel is hidden.
		GameObject.FindGameObjectWithTag ("Cam").GetComponent<RCCCarCamera> ().enabled = false;
		GameObject.FindGameObjectWithTag ("Cam").GetComponent<RCCCamManager> ().enabled = false;
		GameObject.FindGameObjectWithTag ("cars").transform.GetChild (0).gameObject.SetActive (false);
		// An absent "removeads" key reads as 0, so ads show until it is set.
		if (PlayerPrefs.GetInt ("removeads") == 0) {
			AdsManager.Instance.nativeaddsmall ();
			AdsManager.Instance.ShowUnityAdmobStartapp();
		}
	}
    public void GameFailPanel()
    {
		audio.PlayOneShot (failaudiclip , 1f);
		print("levle fail");
		FailPannel.SetActive (true);
		GamePlayPannel.SetActive(false);
		if (PlayerPrefs.GetInt ("removeads") == 0) {
			AdsManager.Instance.nativeaddsmall ();
			AdsManager.Instance.ShowHeyzappAmobStartapp();
		}
		// Pausing here also freezes Invoke timers and Time.deltaTime until a resume or a scene
		// load sets the scale back.
		Time.timeScale = 0;
    }
	public void RacePauseBtn(){
		RacePausePanel.SetActive (true);
		GamePlayPannel.SetActive (false);
		if (PlayerPrefs.GetInt ("removeads") == 0) {
			AdsManager.Instance.nativeaddsmall ();
			AdsManager.Instance.ShowUnityHeyzappapplovinStartappadmob();
		}
		Time.timeScale = 0;
	}
	public void RaceResume(){
		AdsManager.Instance.Nativealargedestroy();
		AdsManager.Instance.NativeaSmalldestroy();
		print ("Raceresumme button");
		GamePlayPannel.SetActive (true);
		RacePausePanel.SetActive(false);
		Time.timeScale = 1;
	}
	public void RaceRestart(){
	// Restarts the race without reloading. The car goes to the start, and readyRace runs 1 second
	// later. Invoke uses scaled time, so that second counts only after timeScale is set to 1
	// below. readyRace then places the opponents 1 second after that.
	GameObject.FindGameObjectWithTag ("cars").transform.position = RaceCubePos.transform.position;
		AdsManager.Instance.Nativealargedestroy();
		AdsManager.Instance.NativeaSmalldestroy();
		RacePausePanel.SetActive (false);
		readySetGoImage.SetActive (false);
		GamePlayPannel.SetActive (true);
		Invoke ("readyRace", 1f);
		timer = 9000;
		Time.timeScale = 1;
		RaceLaptime.SetActive (false);
	}
	public void racemoderestartBtn(){
		RaceWinPannel.SetActive (false);
		// The menu that set race mode is unloaded with its scene, so the race is set and reloaded here.
		if (PlayerPrefs.GetInt ("removeads") == 0) {
			AdsManager.Instance.ShowInterstitial();
			AdsManager.Instance.nativeaddsmall();
		}
		PlayerPrefs.SetInt ("raceMode", 1);
		Application.LoadLevel (Application.loadedLevel);
	}
	public void readyRace(){
		readySetGoImage.SetActive (true);
		timer = 9000;
		raceModelevel.SetActive (true);
		coinsImage.SetActive (false);
		checkpoints.SetActive (false);
		A1.SetActive (false);
		A2.SetActive (false);
		A3.SetActive (false);
		A4.SetActive (false);
		checkpointcount = 1;
		// Clears the flag again as Start does, so a later reload is not treated as a race.
		PlayerPrefs.SetInt ("raceMode", 0);
		Invoke ("oppoCars", 1f);
	}
	public void oppoCars(){
	// Each opponent is found by its own tag, so exactly one object per tag is expected.
	GameObject.FindGameObjectWithTag ("oc1").transform.position = o1.transform.position;
	GameObject.FindGameObjectWithTag ("oc2").transform.position = o2.transform.position;
	GameObject.FindGameObjectWithTag ("oc3").transform.position = o3.transform.position;
	}
	public void GamePauseButton(){
		audio.PlayOneShot (Buttonaudiclip , 1f);
		print ("pause button");
		PausePannel.SetActive (true);
		GamePlayPannel.SetActive (false);
		if (PlayerPrefs.GetInt ("removeads") == 0) {
			AdsManager.Instance.nativeaddsmall ();
			AdsManager.Instance.ShowUnityHeyzappapplovinStartappadmob();
		}
		Time.timeScale = 0;
	}
	public void resumeButton(){
		AdsManager.Instance.Nativealargedestroy();
		AdsManager.Instance.NativeaSmalldestroy();
		print ("resumme button");
		GamePlayPannel.SetActive (true);
		PausePannel.SetActive(false);
		Time.timeScale = 1;
	}
	public void RaceWin(){
			RaceWinPannel.SetActive (true);
			print ("Race Level Win");
			GameObject.FindGameObjectWithTag ("Cam").GetComponent<RCCCarCamera> ().enabled = false;
		GameObject.FindGameObjectWithTag ("Cam").GetComponent<RCCCamManager> ().enabled = false;
			GameObject.FindGameObjectWithTag ("cars").transform.GetChild (0).gameObject.SetActive (false);
		if (PlayerPrefs.GetInt ("removeads") == 0) {
			AdsManager.Instance.nativeaddsmall ();
			AdsManager.Instance.ShowUnityAdmobStartapp();
		}
	}

	/// <summary>
	/// Trace for a group of 3 children. The first hit makes index 1, lowers the count, shows child
	/// 1 and hides child 0. The second hit shows child 2. The third makes index 3, equal to the
	/// child count, so no decrement happens and the level is won. Every hit adds 50 to both the run
	/// total and the stored "coins" that the menu spends.
	/// </summary>
	void OnTriggerEnter(Collider col){
		if (col.gameObject.tag == "CheckPoint") {
			index++;
			print (col.name);
			print ("checkPoint collected");
			if (index < checkPointParent.transform.childCount) {
				checkpointcount--;
				CheckPointText.text = checkpointcount.ToString ();
				checkPointParent.transform.GetChild (index).gameObject.SetActive (true);
				checkPointParent.transform.GetChild (index - 1).gameObject.SetActive (false);
			}
			PlayerPrefs.SetInt ("coins", PlayerPrefs.GetInt ("coins") + 50);
			coins += 50;
			ScoreText.text = coins.ToString ();
			print (PlayerPrefs.GetInt ("coins"));
			if (index == checkPointParent.transform.childCount) {
				print ("Last check point collected");
				// Turning off the last collider keeps a repeated touch from adding coins and
				// calling GameWinPanel again.
				checkPointParent.transform.GetChild (index - 1).gameObject.GetComponent<BoxCollider> ().enabled = false;
				GameWinPanel ();
			}
		} else if (col.gameObject.tag == "finish") {
			RaceWin ();
		}
	}
}
