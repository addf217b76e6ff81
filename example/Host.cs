// The example: plays the engine's part for the scripts and no more. It builds the menu (scenes 0
// and 1) and the level (scene 2) in code, runs frames, and turns typed lines into the player's
// button presses and trigger entries, printing the loaded scene's canvas after each line.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the loaded scene's state in static fields. The scene builders fill them inside
/// PlayerLoop.Frame, and Press, Enter and Show read them.
/// </summary>
public static class Host {
	/// <summary>
	/// Game seconds per frame. Wait(1) runs 20 frames and Wait(1.1f) runs 22. Each frame adds Step
	/// times Time.timeScale to Time.time, so at timeScale 0 frames still run but game time stands
	/// still.
	/// </summary>
	public const float Step = 0.05f;
	// Each button of the loaded scene and the call wired to it: a public method of the scene's
	// script, with its argument when it takes one.
	static List<KeyValuePair<GameObject, string>> buttons = new List<KeyValuePair<GameObject, string>> ();
	/// <summary>
	/// The loaded scene's behaviour, set by Scene. Press invokes its public methods by reflection,
	/// and Enter calls its OnTriggerEnter.
	/// </summary>
	static MonoBehaviour script;
	static GameObject canvas, car, arrow;

	/// <summary>
	/// Prints the scene before any input and again after each line, unless that line made a script
	/// call Application.Quit. The loop ends when ReadLine returns null at end of input.
	/// </summary>
	static void Main () {
		Start ();
		Show ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			Do (line.Trim ());
			if (PlayerLoop.quit) {
				break;
			}
			Show ();
		}
	}

	// Loads scene 0 and runs its first frame.
	public static void Start () {
		// Both menu indices share one builder. The dictionary indexer replaces earlier entries, so
		// Start can run more than once without a duplicate-key error.
		PlayerLoop.Register (0, Menu);
		PlayerLoop.Register (1, Menu);
		PlayerLoop.Register (2, Level);
		// LoadLevel only marks scene 0 as pending. This frame builds the scene and runs Start and
		// one Update on its behaviours.
		Application.LoadLevel (0);
		PlayerLoop.Frame (Step);
	}

	// One typed line: "wait <seconds>", "enter <tag>" or a button's call; a press or an entry is
	// followed by one frame.
	public static void Do (string line) {
		// The line is split on single spaces, and "wait" and "enter" need a second word. Any other
		// line goes to Press whole, so "levelselection 3" keeps its argument.
		string[] words = line.Split (' ');
		if (words [0] == "wait") {
			// Wait runs its own frames, so no extra frame follows it; "wait 0.02" rounds to zero
			// frames.
			Wait (float.Parse (words [1]));
			return;
		}
		if (words [0] == "enter") {
			Enter (words [1]);
		} else {
			Press (line);
		}
		// A LoadLevel made by the call takes effect in this frame, so a press that changes scene
		// leaves the new scene built and started.
		PlayerLoop.Frame (Step);
	}

	// The player touches the button on screen that is wired to this call.
	public static void Press (string call) {
		// The call must match a wired button's text exactly, and that button must be interactable
		// and active together with all its ancestors. "Buttons back" is wired on four menu panels,
		// and one visible copy is enough. A button wired with a null call never matches.
		if (!buttons.Exists (b => b.Value == call && b.Key.activeInHierarchy && b.Key.GetComponent<Button> ().interactable)) {
			Console.WriteLine ("no button on screen calls " + call);
			return;
		}
		string[] words = call.Split (' ');
		// GetMethod without binding flags finds public methods only, unlike PlayerLoop.Call.
		MethodInfo method = script.GetType ().GetMethod (words [0]);
		// A second word is converted to the first parameter's type: "levelselection 3" passes 3 to
		// an int parameter. A one-word call gets no arguments. No frame runs here, so a caller can
		// see the result before the next Update.
		method.Invoke (script, words.Length == 1 ? null : new object[] { Convert.ChangeType (words [1], method.GetParameters () [0].ParameterType) });
	}

	/// <summary>
	/// A timer from Invoke or a coroutine wait comes due in game time, so it stalls while
	/// Time.timeScale is 0.
	/// </summary>
	public static void Wait (float seconds) {
		for (int frame = 0; frame < Math.Round (seconds / Step); frame++) {
			PlayerLoop.Frame (Step);
		}
	}

	// The player's car drives into the live trigger with this tag; gameplay is the car's script.
	public static void Enter (string tag) {
		// Finds the first object, in creation order, that has the tag and is active in hierarchy.
		// Checkpoint groups start hidden, so only the checkpoints the script shows can be entered.
		// "finish" is found only while raceModelevel is shown.
		GameObject trigger = GameObject.FindGameObjectWithTag (tag);
		Collider collider = trigger == null ? null : trigger.GetComponent<Collider> ();
		// A trigger whose collider has been disabled, as the last checkpoint's is after a win, is
		// refused like a missing one.
		if (collider == null || !collider.enabled) {
			Console.WriteLine ("no trigger to enter tagged " + tag);
			return;
		}
		// The car has no parent, so this sets its world position. OnTriggerEnter then runs with
		// the car standing on the trigger.
		car.transform.position = trigger.transform.position;
		// Call also finds non-public methods. If the script has no OnTriggerEnter, Call returns
		// null without calling anything.
		PlayerLoop.Call (script, "OnTriggerEnter", collider);
	}

	public static void Show () {
		Console.WriteLine ("---- scene " + Application.loadedLevel);
		Tree (canvas.transform, "");
		if (car != null) {
			Tree (car.transform, "");
			// The y Euler angle set by LookAt lies between 0 and 360 degrees and is printed
			// without decimals.
			Console.WriteLine ("car at " + car.transform.position + (arrow.activeInHierarchy ? ", arrow heading " + arrow.transform.rotation.eulerAngles.y.ToString ("F0") : ""));
		}
	}

	/// <summary>
	/// The walk stops at any object with activeSelf false, so what prints is exactly what is active
	/// in hierarchy.
	/// </summary>
	static void Tree (Transform node, string indent) {
		if (!node.gameObject.activeSelf) {
			return;
		}
		string line = indent + node.name;
		Text text = node.GetComponent<Text> ();
		Image image = node.GetComponent<Image> ();
		Button button = node.GetComponent<Button> ();
		// For an object that isn't wired, Find returns a default pair whose Value is null, so no
		// call is shown.
		string call = buttons.Find (b => b.Key == node.gameObject).Value;
		if (text != null) {
			line += " \"" + text.text + "\"";
		}
		if (image != null) {
			line += " [" + image.sprite.name + "]";
		}
		if (call != null) {
			line += " (" + call + ")";
		}
		if (button != null && !button.interactable) {
			line += " locked";
		}
		Console.WriteLine (line);
		foreach (Transform child in node) {
			Tree (child, indent + "  ");
		}
	}

	/// <summary>
	/// Every builder calls this before making anything under canvas. It points script at the new
	/// behaviour, drops the previous scene's buttons so Press cannot reach them, and makes a new
	/// root canvas.
	/// </summary>
	static void Scene (MonoBehaviour sceneScript) {
		script = sceneScript;
		buttons.Clear ();
		canvas = new GameObject ("Canvas");
	}

	/// <summary>
	/// The constructor adds the object to PlayerLoop.objects under parent. Passing active false
	/// hides it and everything made under it later.
	/// </summary>
	static GameObject Make (string name, GameObject parent, bool active = true) {
		GameObject made = new GameObject (name, parent);
		made.SetActive (active);
		return made;
	}

	/// <summary>
	/// The position is set after parenting, and the setter subtracts the parent's position, so x
	/// and z are world coordinates at y 0.
	/// </summary>
	static GameObject Place (string name, GameObject parent, float x, float z) {
		GameObject made = Make (name, parent);
		made.transform.position = new Vector3 (x, 0, z);
		return made;
	}

	/// <summary>
	/// Enter searches by this tag, and the BoxCollider is the collider it hands to OnTriggerEnter.
	/// </summary>
	static GameObject Trigger (string name, GameObject parent, string tag, float x, float z) {
		GameObject made = Place (name, parent, x, z);
		made.tag = tag;
		made.AddComponent<BoxCollider> ();
		return made;
	}

	static Text Label (string name, GameObject parent) {
		return Make (name, parent).AddComponent<Text> ();
	}

	/// <summary>
	/// PlayOneShot prints this name after "sound: ", which gives the "sound: fail" line the tests
	/// count.
	/// </summary>
	static AudioClip Clip (string name) {
		return new AudioClip { name = name };
	}

	static GameObject Wire (string name, GameObject parent, string call, bool active = true) {
		GameObject made = Make (name, parent, active);
		made.AddComponent<Button> ();
		buttons.Add (new KeyValuePair<GameObject, string> (made, call));
		return made;
	}

	static void Wires (GameObject panel, params string[] calls) {
		foreach (string call in calls) {
			Wire ("button", panel, call);
		}
	}

	/// <summary>
	/// Only mainPanel starts shown; the script's Start decides which panel shows next.
	/// </summary>
	static void Menu () {
		GameObject holder = new GameObject ("menu");
		mainmenu menu = holder.AddComponent<mainmenu> ();
		menu.audio = holder.AddComponent<AudioSource> ();
		menu.Buttonaudiclip = Clip ("button");
		Scene (menu);
		car = arrow = null;
		menu.mainPanel = Make ("mainPanel", canvas);
		menu.ModePanel = Make ("ModePanel", canvas, false);
		menu.CarSelectionPanel = Make ("CarSelectionPanel", canvas, false);
		menu.LevelSelectionPanel = Make ("LevelSelectionPanel", canvas, false);
		menu.quitPanel = Make ("quitPanel", canvas, false);
		menu.settingPanel = Make ("settingPanel", canvas, false);
		menu.notEnoughCoinsPanel = Make ("notEnoughCoinsPanel", canvas, false);
		menu.LoadingScreenPanel = Make ("LoadingScreenPanel", canvas, false);

		menu.TotalCoins = Label ("TotalCoins", menu.mainPanel);
		menu.soundBtn = Wire ("soundBtn", menu.mainPanel, "Buttons sound");
		menu.soundBtn.AddComponent<Image> ();
		menu.soundONOff = new Sprite[] { new Sprite { name = "on" }, new Sprite { name = "off" } };
		Wires (menu.mainPanel, "Buttons play", "Buttons rateUs", "Buttons more", "GifCycle", "GifTrain", "Buttons back");
		Wires (menu.ModePanel, "Buttons RaceBtn", "Buttons back");
		Wires (menu.quitPanel, "Buttons quitYes", "Buttons quitNo");
		Wires (menu.notEnoughCoinsPanel, "Buttons Ok");

		GameObject carPanel = menu.CarSelectionPanel;
		menu.ScoreText = Label ("ScoreText", carPanel);
		menu.cars = Make ("cars", carPanel);
		// Car0 starts shown. Car i is priced at CarPrices[i], and lockButton1 to lockButton3 stand
		// for cars 1 to 3.
		for (int i = 0; i < 4; i++) {
			Make ("car" + i, menu.cars, i == 0);
		}
		menu.CarPrices = new List<int> { 0, 200, 500, 1000 };
		menu.lockButton1 = Make ("lockButton1", carPanel);
		menu.lockButton2 = Make ("lockButton2", carPanel);
		menu.lockButton3 = Make ("lockButton3", carPanel);
		menu.playButtonCar = Wire ("playButtonCar", carPanel, "Carselection");
		menu.BuyButton = Wire ("BuyButton", carPanel, "Buttons Buy", false);
		Wires (carPanel, "leftRight left", "leftRight right", "Buttons back");

		// A button per level and one more, as mainmenu.Start asks; all locked at load.
		menu.lvls = Make ("lvls", menu.LevelSelectionPanel);
		// Child i of lvls calls "levelselection <i + 1>", and the sixteenth child gets a null
		// call. The tests expect a saved level of 3 to leave children 0 to 3 unlocked.
		for (int level = 1; level <= 16; level++) {
			Wire ("level" + level, menu.lvls, level <= 15 ? "levelselection " + level : null).GetComponent<Button> ().interactable = false;
		}
		Wires (menu.LevelSelectionPanel, "Buttons RaceBtn", "Buttons back");
	}

	/// <summary>
	/// The car is made first and holds gameplay. Its first child is "controls", which the tests
	/// expect hidden after a win, and the arrow sits under its checkpoints.
	/// </summary>
	static void Level () {
		car = new GameObject ("car");
		car.tag = "cars";
		gameplay game = car.AddComponent<gameplay> ();
		Scene (game);
		game.players = car;
		Make ("controls", car);
		game.cars = Make ("cars", car);
		for (int i = 0; i < 4; i++) {
			Make ("car" + i, game.cars, false);
		}
		game.checkpoints = Make ("checkpoints", car);
		arrow = Make ("arrow", game.checkpoints);
		arrow.AddComponent<lookscript> ();
		game.audio = car.AddComponent<AudioSource> ();
		game.Buttonaudiclip = Clip ("button");
		game.completeaudiclip = Clip ("complete");
		game.failaudiclip = Clip ("fail");
		game.CheckPointaudiclip = Clip ("checkpoint");

		// Per level a spawn point and a group of as many checkpoints as gameplay.Start counts.
		int[] counts = { 4, 5, 5, 4, 6, 7, 8, 9, 11, 12, 8, 8, 7, 9, 7 };
		// Spawns and groups are made in one loop, so positions[n] and checkPointLevel's child n
		// both belong to level n + 1.
		game.positions = new GameObject [counts.Length];
		game.checkPointLevel = Make ("checkPointLevel", null);
		for (int level = 0; level < counts.Length; level++) {
			game.positions [level] = Place ("spawn" + (level + 1), null, level * 1000, 0);
			GameObject group = Make ("level" + (level + 1), game.checkPointLevel, false);
			for (int i = 0; i < counts [level]; i++) {
				// Each checkpoint's x is offset by -100, 0 or 100 in turn, and z steps by 200.
				// Level 1's first checkpoint is at (-100, 0, 200) and its second at (0, 0, 400).
				// Only the first checkpoint of each group stays active.
				Trigger ("checkpoint" + (i + 1), group, "CheckPoint", level * 1000 + (i % 3 - 1) * 100, (i + 1) * 200).SetActive (i == 0);
			}
		}
		GameObject cam = new GameObject ("camera");
		cam.tag = "Cam";
		cam.AddComponent<RCCCarCamera> ();
		cam.AddComponent<RCCCamManager> ();
		game.OppCars = Make ("OppCars", null);
		for (int i = 1; i <= 3; i++) {
			// The opponents all start at the origin. Tests find them by the tags oc1 to oc3 once
			// the race start moves them to o1 to o3.
			Place ("opponent" + i, game.OppCars, 0, 0).tag = "oc" + i;
		}
		game.RaceCubePos = Place ("RaceCubePos", null, 0, -500);
		game.o1 = Place ("o1", null, -20, -480);
		game.o2 = Place ("o2", null, 20, -480);
		game.o3 = Place ("o3", null, 0, -460);

		// Of the canvas children, only GamePlayPannel, coinsImage, RaceLaptime and A1 to A4 start
		// shown.
		game.GamePlayPannel = Make ("GamePlayPannel", canvas);
		game.ScoreText = Label ("ScoreText", game.GamePlayPannel);
		game.timeText = Label ("timeText", game.GamePlayPannel);
		game.CheckPointText = Label ("CheckPointText", game.GamePlayPannel);
		game.PauseButton = Wire ("PauseButton", game.GamePlayPannel, "GamePauseButton");
		game.RacePauseButton = Wire ("RacePauseButton", game.GamePlayPannel, "RacePauseBtn");
		game.completePannel = Make ("completePannel", canvas, false);
		Wires (game.completePannel, "Restart", "MainMenu", "NextButton");
		game.FailPannel = Make ("FailPannel", canvas, false);
		Wires (game.FailPannel, "Restart", "MainMenu");
		game.PausePannel = Make ("PausePannel", canvas, false);
		Wires (game.PausePannel, "resumeButton", "Restart", "MainMenu");
		game.RaceWinPannel = Make ("RaceWinPannel", canvas, false);
		Wires (game.RaceWinPannel, "racemoderestartBtn", "NextRaceButton", "MainMenu");
		game.RacePausePanel = Make ("RacePausePanel", canvas, false);
		Wires (game.RacePausePanel, "RaceResume", "RaceRestart", "MainMenu");
		game.readySetGoImage = Make ("readySetGoImage", canvas, false);
		game.raceModelevel = Make ("raceModelevel", canvas, false);
		Trigger ("finish", game.raceModelevel, "finish", 0, 3000);
		game.coinsImage = Make ("coinsImage", canvas);
		game.RaceLaptime = Make ("RaceLaptime", canvas);
		game.A1 = Make ("A1", canvas);
		game.A2 = Make ("A2", canvas);
		game.A3 = Make ("A3", canvas);
		game.A4 = Make ("A4", canvas);
	}
}
