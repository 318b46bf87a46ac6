// The start: does Unity's part. It builds the scenes that Unity's would hold (0 the menu, 1 to 3 one level)
// and runs them on the stand-in, driven by typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Layer given to every Box, so to Door and Wall; the sounds' mask 1 &lt;&lt; 8 = 256 has only
	/// this bit set, and Physics.Linecast tests a box by that bit of its layer.
	/// </summary>
	public const int WallLayer = 8;

	/// <summary>
	/// Level 0 gives the menu alone; any other index builds the same level, so levels 1 to 3 differ
	/// only in the index that Application.loadedLevel reports.
	/// </summary>
	public static void Build(int level){
		if(level == 0){
			new GameObject("Menu").AddComponent<MenuActions>();
			return;
		}
		GameObject player = new GameObject("Player");
		// GetComponents returns components in the order they were added, so the three sources
		// below keep the indices 0, 1 and 2 that scripts and tests read.
		player.AddComponent<CharacterController>();
		// victory, defeat, checkpoint
		for(int i = 0; i < 3; i++)
			player.AddComponent<AudioSource>();
		player.AddComponent<PlayerScript>();
		player.AddComponent<MoveWithArrows>();
		player.AddComponent<Tilt>();
		player.AddComponent<AgainstWall>();
		Child(player, "PlayerCamera").AddComponent<Camera>();
		// Only PlayerCamera starts enabled; Status names the view by that camera's enabled flag.
		Child(player, "HighCamera").AddComponent<Camera>().enabled = false;
		Child(player, "WallSound").AddComponent<AudioSource>().loop = true;
		// The trigger sounds sit at z 4 and z 12 on the player's path north from the origin, and
		// at x 8 to the east.
		Sound("Checkpoint", 0, 4).checkpoint = true;
		Sound("Goal", 0, 12).lastSound = true;
		Sound("Enemy", 8, 0).enemy = true;
		// Six wide at z 8, it spans x -3 to 3 and z 7.5 to 8.5, so it stands between the origin
		// and the goal.
		Box("Door", 0, 8, 6, 1);
		// Spans x -3.5 to -2.5 and z -2 to 10, west of the player's start.
		GameObject wall = Box("Wall", -3, 4, 1, 12);
		wall.AddComponent<AudioSource>();
		wall.AddComponent<oldAgainstWall>();
		Child(wall, "OldWallSound").AddComponent<AudioSource>();
		new GameObject("BlinkingLight").AddComponent<Light>().gameObject.AddComponent<LightBlinking>();
		new GameObject("FlashingLight").AddComponent<Light>().gameObject.AddComponent<LightFlashing>();
		// toto carries no component beyond its Transform.
		new GameObject("toto");
		new GameObject("Desactive").AddComponent<desactive>();
	}

	static GameObject Child(GameObject parent, string name){
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Box(string name, float x, float z, float width, float depth){
		GameObject box = new GameObject(name);
		box.transform.position = new Vector3(x, 0, z);
		box.AddComponent<BoxCollider>().size = new Vector3(width, 1, depth);
		box.layer = WallLayer;
		return box;
	}

	// A trigger box of 1 with a looping sound
	static SoundReached Sound(string name, float x, float z){
		GameObject sound = new GameObject(name);
		sound.transform.position = new Vector3(x, 0, z);
		// CharacterController.Move skips a trigger, and Engine.Contacts sends OnTrigger messages
		// for it instead of OnCollision ones.
		sound.AddComponent<BoxCollider>().isTrigger = true;
		AudioSource source = sound.AddComponent<AudioSource>();
		source.loop = true;
		// Started while building, before any script has woken.
		source.Play();
		sound.AddComponent<OccludableAudio>().Mask = 1 << WallLayer;
		return sound.AddComponent<SoundReached>();
	}

	public static void Main(string[] args){
		if(args.Contains("android"))
			Application.platform = RuntimePlatform.Android;
		// Must be set before Open, which calls it; a later LoadLevel reopens through it too.
		Engine.builder = Build;
		Engine.Open(0);
		string line;
		// Stops on a quit request or at end of input; a command that ran prints the status, one
		// that failed prints its reason.
		while(!Application.quitAsked && (line = Console.ReadLine()) != null)
			Console.WriteLine(Run(line) ?? Status());
	}

	// Runs one command; says why when it can't
	static string Run(string line){
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Each word after the first must parse as an invariant-culture float; a failed one becomes
		// NaN, which rejects the whole line below.
		float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
		if(n.Any(float.IsNaN))
			return "can't read: " + line;
		MenuActions menu = GameObject.Find("Menu")?.GetComponent<MenuActions>();
		PlayerScript player = GameObject.Find("Player")?.GetComponent<PlayerScript>();
		// Cases are keyed by word and count of numbers: "tilt 0 -1 0 10" gives "tilt4"; an empty
		// line gives null + 0 = "0", which falls to default.
		switch(words.FirstOrDefault() + n.Length){
			case "arrows3":
				Input.axes["Vertical"] = n[0];
				Input.axes["Horizontal"] = n[1];
				break;
			case "tilt4":
				Input.acceleration = new Vector3(n[0], 0, n[1]);
				Input.gyro.rotationRateUnbiased = new Vector3(0, n[2], 0);
				break;
			case "key0":
				Input.anyKeyDown = true;
				break;
			case "start0": case "quit0":
				if(menu == null)
					return "no menu in this scene";
				if(words[0] == "start") menu.StartGame(); else menu.QuitGame();
				break;
			case "camera0": case "menu0":
				if(player == null)
					return "no player in this scene";
				if(words[0] == "camera") player.SwitchCamera(); else player.DisplayMenu();
				break;
			default:
				return "can't read: " + line;
		}
		// The last number is the frame count, 1 when there is none: "arrows 1 0 25" runs 25
		// frames, 2.5 runs 3, and 0 or less runs none.
		for(int i = 0; i < (n.Length > 0 ? n[n.Length - 1] : 1); i++)
			Engine.Frame();
		// Input is cleared after the frames, so it holds only for this command; Frame itself
		// resets anyKeyDown.
		Input.axes.Clear();
		Input.acceleration = Input.gyro.rotationRateUnbiased = Vector3.zero;
		return null;
	}

	// The loaded level, the sounds, the vibration, and in a level the player, the cameras, the lights and toto
	static string Status(){
		string s = "level " + Application.loadedLevel;
		// Each playing source as name volume/spread, taken from all objects, inactive ones
		// included.
		s += " | playing:" + string.Concat(Engine.objects.SelectMany(o => o.GetComponents<AudioSource>()).Where(a => a.isPlaying).Select(a => string.Format(" {0} {1:0.00}/{2:0}", a.name, a.volume, a.spread)));
		s += " | vibration " + (TouchSense.instance.playing?.ToString() ?? "none");
		GameObject player = GameObject.Find("Player");
		// The menu scene stops here.
		if(player == null)
			return s;
		Vector3 f = player.transform.forward;
		// Heading in degrees from +z toward +x: forward (1,0,0) gives 90, (0,0,-1) gives 180,
		// (-1,0,0) gives -90 + 360 = 270.
		s += string.Format(" | player {0} heading {1:0} | camera {2}", player.transform.position, (MathF.Atan2(f.x, f.z) * 180 / MathF.PI + 360) % 360,
			GameObject.Find("PlayerCamera").GetComponent<Camera>().enabled ? "PlayerCamera" : "HighCamera");
		foreach(string name in new[] { "WallSound", "OldWallSound" })
			s += string.Format(" | {0} at {1}", name, GameObject.Find(name).transform.position);
		foreach(string name in new[] { "BlinkingLight", "FlashingLight" })
			s += string.Format(" | {0} {1:0.00}", name, GameObject.Find(name).light.intensity);
		return s + " | toto " + (GameObject.Find("toto") != null ? "active" : "inactive");
	}
}
