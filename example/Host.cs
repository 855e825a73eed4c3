// The host: plays Unity's part. It makes the objects each scene holds, runs frames on the stand-in
// engine and feeds them the commands read from standard input, one a line.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Host {
	public static void Main() {
		// Scenes must be registered before the first load, because a Frame only builds a scene
		// whose name is a key in Engine.scenes.
		Register();
		Load("splash");
		string line;
		while((line = Console.ReadLine()) != null) {
			Run(line);
			// One status line is printed after each command, so a script of commands yields a
			// trace of the game state.
			Console.WriteLine(Status());
		}
	}

	public static void Register() {
		Engine.scenes["splash"] = () => Obj("splash").AddComponent<StartSplash>();
		Engine.scenes["mainMenu"] = () => {
			Obj("tk2dCamera").AddComponent<FadeInOut>();
			Obj("main").AddComponent<MainMenuScript>();
			// Run's click command finds buttons by these object names.
			Buttons(null, "buttonStart", "buttonHelp", "buttonRate", "buttonMore", "buttonFull", "buttonConti", "btnGC");
		};
		Engine.scenes["helpMenu"] = () => {
			Obj("tk2dCamera").AddComponent<FadeInOut>();
			Buttons(null, "buttonReturn");
		};
		Engine.scenes["LevelMenu"] = () => {
			Obj("tk2dCamera").AddComponent<FadeInOut>();
			Buttons(null, "btnBackMenu");
			// The three level buttons share one name and differ only in MyNo, which a third word
			// in a click command selects.
			for(int i = 1; i <= 3; i++) Buttons(null, "levelButton").MyNo = i;
		};
		// All three levels build the same layout, so only the level name and GameData.cLevel tell
		// them apart.
		for(int i = 1; i <= 3; i++) Engine.scenes["level" + i] = Level;
	}

	// The levels share one layout: the hero walks right past two coins, a switch and the bar it
	// opens, an anti-gravity zone, to the goal; ground ends at x 1300, a ceiling at y 300.
	static void Level() {
		Obj("tk2dCamera").AddComponent<FadeInOut>();
		MainScript main = Obj("Main").AddComponent<MainScript>();
		// The menus are children of Main and start hidden, so GameObject.Find, and therefore
		// Status, sees each one only while it is shown.
		main.pauseMenu = Menu("pauseMenu", main.gameObject, "btnResume", "btnCancel", "btnRetry", "btnTitle");
		main.winMenu = Menu("winMenu", main.gameObject, "btnNext", "btnTitle");
		main.failMenu = Menu("failMenu", main.gameObject, "btnRetry", "btnTitle");
		// The in-level buttons sit under PanelMenu, so hiding that panel hides all three of them.
		Buttons(Obj("PanelMenu"), "btnMenu", "pauseButton", "btnSkip");
		GameObject quit = Obj("quitmenu");
		quit.AddComponent<quitmenu>();
		Buttons(quit, "btnExitYes", "btnExitNo");
		Obj("music").AddComponent<musicScript>();
		Obj("pbrCoin", null, 0, 400).AddComponent<pbrCoin>();
		Obj("triggerArea").AddComponent<TriggerArea>();
		// GameTests expects the absorbed hero's sprite to be pulled to this point, (1200, 100).
		Obj("spro0", null, 1200, 100);
		Obj("boxicon_1").tag = Obj("boxicon_2").tag = "boxicon";
		// With Box's raised centre, the ground spans x from -100 to 1300 with its top at y 0, the
		// ceiling spans y from 300 to 320, and the wall spans x from -70 to -50.
		Box("ground", "ground", 600, -20, 1400, 20, false);
		Box("ceiling", "ground", 600, 300, 1400, 20, false);
		Box("wall", "Untagged", -60, 0, 20, 300, false);
		Box("coin", "coin", 100, 0, 20, 20, true);
		Box("coin", "coin", 200, 0, 20, 20, true);
		Box("x_1", "Untagged", 350, 0, 20, 20, true).AddComponent<tk2dSpriteAnimator>().gameObject.AddComponent<Switcher>();
		// A solid bar from x 440 to 460, tall enough to reach the ceiling, so it blocks the way
		// until shrinkbar squashes it.
		Box("barblock_1", "Untagged", 450, 0, 20, 300, false).AddComponent<shrinkbar>();
		// Centred on its position, so it covers the same place whichever way it is flipped.
		GameObject zone = Box("antiG", "Untagged", 650, 0, 100, 600, true);
		// With a zero centre the zone spans y from -300 to 300 around its position, rather than 0
		// to 600.
		zone.GetComponent<BoxCollider>().center = new Vector3();
		zone.AddComponent<AntiG>();
		Box("goal", "Untagged", 1000, 0, 40, 300, true).AddComponent<Destinate>();
		// The flybox and smoke are kept far off the level as originals for Util.copyObj, which
		// clones an active object by name.
		Box("flybox", "flybox", 2000, 1000, 50, 50, false);
		Obj("smoke", null, 2000, 1100);
		// Player's OnEnable shifts him down 50, onto the ground.
		GameObject man = Obj("man", null, 0, 50);
		man.tag = "Player";
		man.AddComponent<Rigidbody>();
		CapsuleCollider body = man.AddComponent<CapsuleCollider>();
		body.center = new Vector3(0, 25, 0);
		// The capsule is treated as a box 30 wide and 50 tall with its bottom at the hero's
		// position, so at x 0 he spans -15 to 15.
		body.size = new Vector3(30, 50, 10);
		Obj("manmc", man).AddComponent<tk2dSpriteAnimator>();
		Obj("log", man).AddComponent<tk2dTextMesh>();
		// attach wakes a component at once on an active object, so Player's Awake and OnEnable run
		// on this line and find the body, collider and children already in place.
		man.AddComponent<Player>().initScale = new Vector3(1, 1, 1);
	}

	/// <summary>
	/// The position is set in world space, and a parent only affects whether the object counts as
	/// active and FindChild.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0) {
		GameObject obj = new GameObject(name);
		obj.transform.position = new Vector3(x, y, 0);
		if(parent != null) obj.transform.parent = parent.transform;
		return obj;
	}

	// A box w by h standing on (x, y).
	static GameObject Box(string name, string tag, float x, float y, float w, float h, bool isTrigger) {
		GameObject obj = Obj(name, null, x, y);
		obj.tag = tag;
		BoxCollider box = obj.AddComponent<BoxCollider>();
		// The centre is raised by h/2, so the box's bottom sits at y and it spans x plus or minus
		// w/2. For example, the ground at (600, -20) with w 1400 and h 20 covers x -100 to 1300
		// and y -20 to 0.
		box.center = new Vector3(0, h / 2, 0);
		box.size = new Vector3(w, h, 10);
		box.isTrigger = isTrigger;
		return obj;
	}

	static ButtonClick Buttons(GameObject parent, params string[] names) {
		// Returns the last button made, or null when no names are given.
		ButtonClick button = null;
		foreach(string name in names) {
			GameObject obj = Obj(name, parent);
			// The UI item is added before ButtonClick, so it already exists when ButtonClick is
			// woken by attach.
			obj.AddComponent<tk2dUIItem>();
			button = obj.AddComponent<ButtonClick>();
		}
		return button;
	}

	static GameObject Menu(string name, GameObject parent, params string[] buttons) {
		GameObject menu = Obj(name, parent);
		Buttons(menu, buttons);
		// Hidden only after its buttons are added, so they get Awake and OnEnable first and then
		// OnDisable.
		menu.SetActive(false);
		return menu;
	}

	// Loads a scene and runs its first frame.
	public static void Load(string scene) {
		// LoadLevel only records the name. The first frame tears down the old scene and builds the
		// new one at its end, and the second frame is the new scene's first, which runs Start.
		Application.LoadLevel(scene);
		Engine.Frame();
		Engine.Frame();
	}

	static void Frames(int n) {
		for(int i = 0; i < n; i++) Engine.Frame();
	}

	public static void Run(string line) {
		// A blank line leaves w empty, so w[0] throws IndexOutOfRangeException, which the catch
		// below reports.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch(w[0]) {
			case "click":
				// A touch comes in a frame of its own; "click levelButton 2" picks the button by MyNo.
				Engine.Frame();
				// Only buttons on active objects are found, so a button in a hidden menu cannot be
				// clicked. First throws InvalidOperationException when nothing matches, and the
				// catch reports it.
				Object.FindObjectsOfType<ButtonClick>().First(b => b.name == w[1] && (w.Length < 3 || b.MyNo == int.Parse(w[2]))).GetComponent<tk2dUIItem>().Click();
				Engine.Frame();
				break;
			case "key":
				KeyCode key = Enum.Parse<KeyCode>(w[1]);
				Input.held.Add(key);
				// "key Space" holds the key for one frame. The extra frame after the release lets
				// scripts see GetKeyUp.
				Frames(w.Length > 2 ? int.Parse(w[2]) : 1);
				Input.held.Remove(key);
				Engine.Frame();
				break;
			case "tilt":
				// The tilt stays set until the next tilt command.
				Input.acceleration = new Vector3(float.Parse(w[1]), 0, 0);
				break;
			case "wait":
				Frames(int.Parse(w[1]));
				break;
			case "send":
				Engine.Frame();
				// The message is sent with no arguments to the first active object of that name.
				Object.FindObjectsOfType<Transform>().First(t => t.name == w[1]).gameObject.SendMessage(w[2]);
				Engine.Frame();
				break;
			case "platform":
				// The platform stays set for every later command.
				Application.platform = Enum.Parse<RuntimePlatform>(w[1]);
				break;
			default:
				throw new FormatException();
			}
		} catch(Exception e) when(e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidOperationException) {
			Console.Error.WriteLine("Can't read: " + line);
		}
	}

	public static string Status() {
		GameData data = GameData.getInstance();
		// When there is no active hero, "-" is shown instead of a position.
		GameObject man = GameObject.Find("man");
		string[] menus = { "PanelMenu", "pauseMenu", "winMenu", "failMenu", "quitmenu" };
		// A menu is listed only while it is active, since the filter uses GameObject.Find.
		return string.Format("{0} man={1} gDir={2} stars={3}/{4} boxes={5} win={6} fail={7} paused={8} passed={9} cLevel={10} menus={11}",
			Application.loadedLevelName, man != null ? man.transform.position.ToString() : "-", data.gDir, data.starCollected, data.nStars,
			GameObject.FindGameObjectsWithTag("boxicon").Length, MainScript.isWin, MainScript.isFail, MainScript.isPaused,
			data.levelPassed, data.cLevel, string.Join(",", menus.Where(m => GameObject.Find(m) != null)));
	}
}
