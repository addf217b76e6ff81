/*
 * Drives the menu scene: panel navigation, browsing and buying cars with stored coins, picking a
 * level, toggling sound and loading the gameplay scene. Persistent state lives in PlayerPrefs keys
 * ("coins", "CarN", "level", "sound", "removeads"). Choices reach the next scene through the
 * static fields currentlevel and currentCar and the "raceMode" key. On Start, the static flags
 * levleselect and modeselect, set by gameplay buttons, reopen a specific panel and are then
 * cleared. UI buttons call Buttons with a name string that selects the action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
public class mainmenu : MonoBehaviour {
	public static mainmenu instance;
	/// <summary>
	/// Statics survive scene loads, which is how gameplay reads the chosen level and car.
	/// currentlevel is 1-based.
	/// </summary>
	public static int currentlevel=1,currentmode=1, currentCar;
	public GameObject playButton, playButtonCar;
	public GameObject BuyButton;
	public Text ScoreText;
	public GameObject mainPanel, ModePanel, CarSelectionPanel, LevelSelectionPanel, quitPanel, settingPanel, notEnoughCoinsPanel,LoadingScreenPanel;
	public GameObject soundBtn;
	public Text TotalCoins;
	public List<int> CarPrices;
	public GameObject car1, car2, car3, car4;
	public GameObject rightButton,LeftButton;
	public int index;
	public static bool isSound;
	public AudioSource audio;
	public AudioClip Buttonaudiclip;
	public Sprite[] musicONOff, soundONOff;
	public GameObject lvls;
	/// <summary>
	/// Read once in Start and reset there, so they affect only the first menu load after being set.
	/// </summary>
	public static bool levleselect,modeselect;
	public GameObject lockButton1,lockButton2,lockButton3;
	public GameObject cars;

	// Use this for initialization
	void Start () {
		Time.timeScale = 1;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		instance = this;
		if (levleselect) {
			mainPanel.SetActive (false);
			CarSelectionPanel.SetActive (false);
			LevelSelectionPanel.SetActive (true);
			StartCoroutine ("crossLoading");
		} else if (modeselect) {
			mainPanel.SetActive (false);
			CarSelectionPanel.SetActive (false);
			LevelSelectionPanel.SetActive (false);
			ModePanel.SetActive (true);
			StartCoroutine ("crossLoading");
		} else {
			mainPanel.SetActive (true);
		}
		index = 0;
		// "CarN" set to 1 marks car N as owned. Car0 is marked owned below on every Start, so the
		// first car is always free.
		if(PlayerPrefs.GetInt("Car1")==1){
			lockButton1.SetActive(false);
		}
		if(PlayerPrefs.GetInt("Car2")==1){
			lockButton2.SetActive(false);
		}
		if(PlayerPrefs.GetInt("Car3")==1){
			lockButton3.SetActive(false);
		}
		ScoreText.text = PlayerPrefs.GetInt ("coins").ToString ();
		TotalCoins.text=PlayerPrefs.GetInt ("coins", 0).ToString ();
		// Stored inverted: 0 or an absent key means sound on, 1 means off.
		isSound = PlayerPrefs.GetInt ("sound",0) == 0 ? true:false;
		if (isSound) {
			soundBtn.GetComponent<Image> ().sprite = soundONOff [0];
		} else {
			soundBtn.GetComponent<Image> ().sprite = soundONOff [1];
			print ("sound off");
		}
		// AudioListener.pause is global, so the setting also holds in the gameplay scene.
		AudioListener.pause = !isSound;
		PlayerPrefs.SetInt("Car0",1);
		// The inclusive loop enables children 0 through "level". With nothing completed only the
		// first button works, and "level" must stay below the number of children of lvls.
		for (int i = 0; i <= PlayerPrefs.GetInt ("level"); i++) {
			lvls.transform.GetChild (i).GetComponent<Button> ().interactable = true;
		}
		levleselect = false;
		modeselect = false;
		AdsManager.Instance.NativeaSmalldestroy ();
	}
	IEnumerator crossLoading(){
		yield return new WaitForSeconds(2f);	
		LoadingScreenPanel.SetActive (false);
	}
	// Update is called once per frame
	void Update () {
	}

	public void Buttons(string btn_name){
		if (btn_name == "play") {
			GetComponent<AudioSource> ().PlayOneShot (Buttonaudiclip, 1f);
			CarSelectionPanel.SetActive (true);
			mainPanel.SetActive (false);
			if (PlayerPrefs.GetInt ("removeads") == 0) {
				AdsManager.Instance.Nativealargedestroy();
			}
		}
		// "back" closes the first active panel in this order. The main panel goes to the quit
		// prompt, and the car, level and mode panels step back one screen.
		if (btn_name == "back") {
			GetComponent<AudioSource> ().PlayOneShot (Buttonaudiclip , 1f);
			if (mainPanel.activeSelf) {
				mainPanel.SetActive (false);
				quitPanel.SetActive (true);
				if (PlayerPrefs.GetInt ("removeads") == 0) {
					AdsManager.Instance.ShowAppLovin ();
				}
			} else if (CarSelectionPanel.activeSelf) {
				CarSelectionPanel.SetActive (false);
				mainPanel.SetActive (true);
				quitPanel.SetActive (false);
				if (PlayerPrefs.GetInt ("removeads") == 0) {
					AdsManager.Instance.NativeaSmalldestroy();
				}
			}else if (LevelSelectionPanel.activeSelf) {
				LevelSelectionPanel.SetActive (false);
				CarSelectionPanel.SetActive (true);
				quitPanel.SetActive (false);
				if (PlayerPrefs.GetInt ("removeads") == 0) {
					AdsManager.Instance.Nativealargedestroy();
					AdsManager.Instance.ShowApplovinStartapp();
				}
			} else if (ModePanel.activeSelf) {
				ModePanel.SetActive (false);
				CarSelectionPanel.SetActive (true);
				AdsManager.Instance.Nativealargedestroy();
				AdsManager.Instance.NativeaSmalldestroy();		
			}else if (settingPanel.activeSelf) {
				settingPanel.SetActive (false);
				mainPanel.SetActive (true);
			}
		}else if (btn_name == "quitYes") {
			GetComponent<AudioSource> ().PlayOneShot (Buttonaudiclip, 1f);
			Application.Quit ();
		}else if (btn_name == "quitNo") {
			GetComponent<AudioSource> ().PlayOneShot (Buttonaudiclip, 1f);
			quitPanel.SetActive (false);
			mainPanel.SetActive (true);
		}else if (btn_name == "Ok") {
			audio.PlayOneShot (Buttonaudiclip , 1f);
			notEnoughCoinsPanel.SetActive (false);
			print ("not enough coins closed");
		}else if (btn_name == "Buy") {
			audio.PlayOneShot (Buttonaudiclip , 1f);
			print ("Buy Button should be active");
			// Prices are indexed by the browsed car, 0 to 3, so CarPrices needs four entries. With
			// 1000 coins and a price of 600, 400 is stored and "Car"+index becomes 1.
			if (PlayerPrefs.GetInt ("coins") >= CarPrices [index]) {
				PlayerPrefs.SetInt ("coins", PlayerPrefs.GetInt ("coins") - CarPrices [index]);
				PlayerPrefs.SetInt ("Car" + index , 1);
				ScoreText.text=PlayerPrefs.GetInt ("coins").ToString ();
				// Re-runs the unlock checks so the lock overlay of the car just bought is hidden.
				if(PlayerPrefs.GetInt("Car1")==1){
					lockButton1.SetActive(false);
				}
				if(PlayerPrefs.GetInt("Car2")==1){
					lockButton2.SetActive(false);
				}
				if(PlayerPrefs.GetInt("Car3")==1){
					lockButton3.SetActive(false);
				}
				playButtonCar.SetActive (true);
				BuyButton.SetActive (false);
			} else {
				notEnoughCoinsPanel.SetActive (true);
				print ("not enough coins pannel");
			}
		}else if (btn_name == "rateUs") {
			GetComponent<AudioSource> ().PlayOneShot (Buttonaudiclip , 1f);
			print ("RateButton Pressed");
					Application.OpenURL ("https://play.google.com/store/apps/details?id=com.police.car.vegas.city.crime.water.surfer.chase.simulator");
		}else if (btn_name == "more") {
			GetComponent<AudioSource> ().PlayOneShot (Buttonaudiclip , 1f);
			print ("MoreButton Pressed");
					
		}
		else if (btn_name == "sound") {
			GetComponent<AudioSource> ().PlayOneShot (Buttonaudiclip , 1f);
			isSound = !isSound;
			if (isSound) {
				PlayerPrefs.SetInt ("sound", 0);
				soundBtn.GetComponent<Image> ().sprite = soundONOff [0];
			} else {
				PlayerPrefs.SetInt ("sound", 1);
				soundBtn.GetComponent<Image> ().sprite = soundONOff [1];
				print ("sound off");
			}
			AudioListener.pause = !isSound;
		}
else if (btn_name == "RaceBtn") {
	// The coroutine sets "raceMode" before loading, which gameplay.Start reads to enter race mode.
	LoadingScreenPanel.SetActive (true);
	if (PlayerPrefs.GetInt ("removeads") == 0) {
		AdsManager.Instance.ShowInterstitial();
		AdsManager.Instance.nativeaddsmall();
	}
	StartCoroutine ("RaceModeloadLevel");
}else if(btn_name == "CarPanelPlay"){
			CarSelectionPanel.SetActive (false);
			LevelSelectionPanel.SetActive (true);
		}
		
	}
	/// <summary>
	/// Same path as the "RaceBtn" button, without the click sound.
	/// </summary>
	public void RaceModeRestart(){
		LoadingScreenPanel.SetActive (true);
		if (PlayerPrefs.GetInt ("removeads") == 0) {
			AdsManager.Instance.ShowInterstitial();
			AdsManager.Instance.nativeaddsmall();
		}
		StartCoroutine ("RaceModeloadLevel");
	}
	/// <summary>
	/// level comes from the button's 1-based argument, which gameplay turns into a zero-based table
	/// index.
	/// </summary>
	public void levelselection(int level){
		currentlevel = level;
		GetComponent<AudioSource> ().PlayOneShot (Buttonaudiclip , 1f);
		LoadingScreenPanel.SetActive (true);
		if (PlayerPrefs.GetInt ("removeads") == 0) {
			AdsManager.Instance.ShowInterstitial();
			AdsManager.Instance.nativeaddsmall();
		}
		StartCoroutine ("loadLevel");
		print (currentlevel);
	}
	IEnumerator loadLevel(){
		Application.LoadLevel (2);
		yield return new WaitForSeconds (3f);	
		LoadingScreenPanel.SetActive (false);
	}
	IEnumerator RaceModeloadLevel(){
		PlayerPrefs.SetInt ("raceMode", 1);
		Application.LoadLevel (2);
		yield return new WaitForSeconds (3f);	
		LoadingScreenPanel.SetActive (false);
	}
	/// <summary>
	/// Stores the browsed car for gameplay, which activates the child of its cars object at this
	/// index. leftRight shows the play button here only for owned cars.
	/// </summary>
	public void Carselection(){
		audio.PlayOneShot (Buttonaudiclip , 1f);
		currentCar = index;
		LevelSelectionPanel.SetActive (true);
		CarSelectionPanel.SetActive (false);
		AdsManager.Instance.NativeaSmalldestroy();
		print (currentCar);
	}
	/// <summary>
	/// The index wraps over four cars. Right from 3 goes to 4, which becomes 0, and left from 0
	/// goes to -1, which becomes 3.
	/// </summary>
	public void leftRight(string direction){
	        if (direction == "right") {
			audio.PlayOneShot (Buttonaudiclip , 1f);
			index++;
		} else if (direction == "left") {
			audio.PlayOneShot (Buttonaudiclip , 1f);
			index--;
		}
		if (index > 3) {
			index = 0;
		} else if (index < 0) {
			index = 3;
		}
		foreach(Transform car in cars.transform){
			car.gameObject.SetActive (false);
		}
		cars.transform.GetChild (index).gameObject.SetActive (true);
		// Shows play for an owned car and buy otherwise, which is the state the "Buy" branch
		// switches after a purchase.
		if (PlayerPrefs.GetInt ("Car" + index) == 1) {
			playButtonCar.SetActive (true);
			BuyButton.SetActive (false);
		} else {
			BuyButton.SetActive (true);
			playButtonCar.SetActive (false);
		}
	}
	/// <summary>
	/// GifCycle and GifTrain only play the click sound and open an external store page, changing no
	/// menu state.
	/// </summary>
	public void GifCycle(){
		audio.PlayOneShot (Buttonaudiclip , 1f);
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.supercycle.freerider");
	}
	public void GifTrain(){
		audio.PlayOneShot (Buttonaudiclip , 1f);
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.traindrive.amazingduty");
	}
}
