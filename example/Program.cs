// The example host: plays the engine's part. It builds the gameplay scene as the editor would hold it,
// runs the player loop and turns typed lines into what a player does.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Names forwarded unchanged, by SendMessage, to the object that holds the LevelManager; a
	/// first word outside this list and the other commands gets the "can't do" reply.
	/// </summary>
	private static readonly string[] Buttons = { "HideInstruction", "PauseGame", "ResumeGame", "RetryLevel", "NextLevel", "MainMenu" };

	/// <summary>
	/// The collider the bus was last told it entered, so that "exit" sends OnTriggerExit with the
	/// same collider; it is null while the bus is in no spot.
	/// </summary>
	private static Collider inside;

	/// <summary>
	/// Looked up on each use because every scene load builds a new controller; null while no active
	/// object is tagged GameController, as after loading any scene but 2.
	/// </summary>
	public static LevelManager Manager => GameObject.FindGameObjectWithTag("GameController")?.GetComponent<LevelManager>();

	public static void Main(string[] args)
	{
		int level;
		// The first argument picks the level, 1 when it is missing or not a number; "wheel"
		// anywhere among the arguments turns the steering wheel on, so "2 wheel" starts level 2
		// with it.
		Program.Begin(args.Length > 0 && int.TryParse(args[0], out level) ? level : 1, args.Contains("wheel"));
		Console.WriteLine(Program.State());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine(Program.Do(line));
		}
	}

	// As the level and options menus would, then loads the gameplay scene.
	public static void Begin(int level, bool wheel)
	{
		GameManager.Instance.CurrentLevel = level;
		GameManager.Instance.enableSteeringVehicle = wheel;
		// SceneBuilder must be set before Flush, which calls it; LoadLevel only records the
		// request, Flush builds the scene and Frame then runs each script's Start.
		Engine.SceneBuilder = Program.Build;
		Application.LoadLevel(2);
		Engine.Flush();
		Engine.Frame();
	}

	public static string Do(string line)
	{
		// Split on single spaces, so a doubled space yields an empty word and the line is refused.
		string[] word = line.Trim().Split(' ');
		LevelManager manager = Program.Manager;
		GameObject bus = manager != null ? manager.PlayerMain : null;
		// The second word is taken as a tag, and only active objects are found, so "enter
		// dropspot" is refused while the drop-off stage is still hidden.
		GameObject spot = word.Length == 2 ? GameObject.FindGameObjectWithTag(word[1]) : null;
		double seconds;
		if (word[0] == "wait" && word.Length == 2 && double.TryParse(word[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
		{
			// Seconds become whole frames of 0.02: "wait 1" runs 50 frames and "wait 2.9" runs
			// 145; a zero or negative time runs none.
			for (int frame = (int)Math.Round(seconds / Engine.FrameTime); frame > 0; frame--)
			{
				Engine.Frame();
			}
		}
		else if (word[0] == "back")
		{
			Input.back = true;
			Engine.Frame();
		}
		else if (word[0] == "enter" && bus != null && spot != null && spot.GetComponent<Collider>() != null)
		{
			Program.inside = spot.GetComponent<Collider>();
			bus.SendMessage("OnTriggerEnter", Program.inside);
		}
		else if (word[0] == "exit" && Program.inside != null)
		{
			bus.SendMessage("OnTriggerExit", Program.inside);
			Program.inside = null;
		}
		else if (word[0] == "ToggleSiren" && bus != null)
		{
			bus.SendMessage(word[0]);
		}
		else if (Program.Buttons.Contains(word[0]) && manager != null)
		{
			manager.gameObject.SendMessage(word[0]);
		}
		else
		{
			return "can't do '" + line + "' here";
		}
		// When the action asked for a scene load, the new scene is built now and one frame runs
		// its Start methods before the state is reported.
		if (Engine.Flush())
		{
			Engine.Frame();
		}
		return Program.State();
	}

	private static string State()
	{
		LevelManager manager = Program.Manager;
		if (manager == null)
		{
			return "scene " + Application.loadedLevel;
		}
		Collison bus = manager.PlayerMain.GetComponent<Collison>();
		Game_Dialogues panels = manager.Game_Elements;
		Slider hold = bus.BusProgressBar;
		// Lists the field names of the dialog objects that are active themselves; the Text fields
		// fail the GameObject pattern and are skipped.
		string shown = string.Join(" ", typeof(Game_Dialogues).GetFields().Where(f => f.GetValue(panels) is GameObject g && g.activeSelf).Select(f => f.Name));
		return $"level {GameManager.Instance.CurrentLevel} | fuel {bus.MainSlider.fillAmount:0.0000} | hold {hold.value}{(hold.gameObject.activeSelf ? "" : " (hidden)")}"
			+ $" | objectives {GameManager.Instance.Objectives} | timer {panels.Timer_txt.text}{(panels.Timer_txt.color.Equals(Color.red) ? " red" : "")}"
			+ $"{(manager.SFX_Elements.CoundDownSFX.activeSelf ? " countdown" : "")} | siren {bus.Siren.GetComponent<PoliceLights>().activeLight}"
			+ $" | wheel {manager.PlayerMain.GetComponent<RCCCarControllerV2>().steeringWheelControl} | unlocked {Preferences.Instance.Level} | time x{Time.timeScale} | shown: {shown}";
	}

	// Index 2 is the gameplay scene; the others (the main menu is 0) are not in this project.
	private static void Build(int index)
	{
		// The remembered collider belongs to the scene being thrown away, so it is dropped even
		// when no scene is built.
		Program.inside = null;
		if (index != 2)
		{
			return;
		}
		GameObject bus = Program.Make("Bus", null, true);
		Collison collison = bus.AddComponent<Collison>();
		bus.AddComponent<RCCCarControllerV2>();
		collison.Siren = Program.Make("Siren", bus, true);
		collison.Siren.AddComponent<PoliceLights>();
		// The fuel image starts full, since Image's fill starts at 1; the hold bar's object starts
		// inactive, which State reports as hidden.
		collison.MainSlider = Program.Make("Fuel", null, true).AddComponent<Image>();
		collison.BusProgressBar = Program.Make("HoldBar", null, false).AddComponent<Slider>();
		GameObject controller = Program.Make("GameController", null, true, "GameController");
		LevelManager manager = controller.AddComponent<LevelManager>();
		manager.PlayerMain = bus;
		Game_Dialogues panels = manager.Game_Elements = new Game_Dialogues();
		// Every GameObject field of Game_Dialogues gets an inactive object named after it; the two
		// Text fields are then put on the Timer and Instruction_Panel objects.
		foreach (FieldInfo field in typeof(Game_Dialogues).GetFields().Where(f => f.FieldType == typeof(GameObject)))
		{
			field.SetValue(panels, Program.Make(field.Name, null, false));
		}
		panels.Timer_txt = panels.Timer.AddComponent<Text>();
		panels.InstructionText = panels.Instruction_Panel.AddComponent<Text>();
		manager.SFX_Elements = new SFX_Objects
		{
			Background_SFX = Program.Make("Background_SFX", null, true),
			CoundDownSFX = Program.Make("CoundDownSFX", null, false),
			FXAudioSource = controller.AddComponent<AudioSource>(),
			LevelCompleteSFX = new AudioClip { name = "level complete" },
			LevelFailedSFX = new AudioClip { name = "level failed" }
		};
		// Level 1 is untimed and carries an instruction; level 2 runs on a 75-second timer with
		// none.
		manager.Levels = new Level_Data[]
		{
			Program.Level(1, false, 0f, "Stop at the pick-up, then at the drop-off."),
			Program.Level(2, true, 75f, null)
		};
	}

	// A hidden level: stage 0 with the pick-up spot and a passenger, stage 1 with the drop-off spot.
	private static Level_Data Level(int number, bool timeBased, float time, string instruction)
	{
		GameObject level = Program.Make("Level" + number, null, false);
		GameObject pickUp = Program.Make("Stage0", level, true);
		// Stage1 is made inactive, so its drop spot stays out of FindGameObjectWithTag until that
		// stage is shown; everything stays hidden until the level root is activated.
		GameObject[] spots = { Program.Make("PickSpot", pickUp, true, "pickspot"), Program.Make("DropSpot", Program.Make("Stage1", level, false), true, "dropspot") };
		Program.Make("Passenger", pickUp, true, "people");
		foreach (GameObject spot in spots)
		{
			spot.AddComponent<Collider>();
			spot.AddComponent<bl_MiniMapItem>();
		}
		GameObject spawn = Program.Make("Spawn" + number, null, true);
		// Spawns sit 100 units apart on x: level 2 spawns at (200, 0, 0).
		spawn.transform.position = new Vector3(100f * number, 0f, 0f);
		return new Level_Data { isTimeBased = timeBased, SpawnPoint = spawn.transform, LevelObject = level, Objective = 2, LevelTime = time, Instruction = instruction };
	}

	private static GameObject Make(string name, GameObject parent, bool active, string tag = null)
	{
		GameObject gameObject = new GameObject(name);
		// With no tag given the tag stays null, which never equals a looked-up tag string.
		gameObject.tag = tag;
		if (parent != null)
		{
			gameObject.transform.parent = parent.transform;
		}
		gameObject.SetActive(active);
		return gameObject;
	}
}
