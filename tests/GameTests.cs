/*
 * Runs the scenes that Program.Build makes through Engine.Frame and checks what the scripts do to
 * positions, sounds, vibration, cameras, lights and level changes. Load resets the static input,
 * platform, quit and vibration state and opens a scene; each test then drives it by setting Input
 * fields and stepping frames with Frames or Walk. Each frame lasts 0.02 s, so frame counts stand
 * for time: 50 frames make a second. The tests read state through GameObject.Find and
 * GetComponents indices, so the order in which Build adds objects and components matters.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	// Loads a scene of the start, at rest; its scripts wake on the first frame
	static Transform Load(int level, bool android = false){
		Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		Application.quitAsked = false;
		Input.axes.Clear();
		Input.acceleration = Input.gyro.rotationRateUnbiased = Vector3.zero;
		TouchSense.instance.playing = null;
		Engine.builder = Program.Build;
		Engine.Open(level);
		return GameObject.Find("Player")?.transform;
	}

	static void Frames(int n){
		for(int i = 0; i < n; i++)
			Engine.Frame();
	}

	static void Walk(float vertical, int frames){
		Input.axes["Vertical"] = vertical;
		Frames(frames);
		Input.axes.Clear();
	}

	// Turns the player west and walks it into the Wall
	static Transform IntoTheWall(bool android = false){
		Transform player = Load(1, android);
		player.Rotate(0, -90, 0);
		Walk(1, 25);
		return player;
	}

	/// <summary>
	/// 70 frames, 1.4 s, for the fade to reach 0 and stop the source.
	/// </summary>
	static void FadesOut(AudioSource source){
		Frames(70);
		Assert.Equal(0, source.volume);
		Assert.False(source.isPlaying);
	}

	static AudioSource Sound(string name, int index = 0){
		return GameObject.Find(name).GetComponents<AudioSource>()[index];
	}

	static void Near(Vector3 expected, Vector3 actual){
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
	}

	[Fact]
	public void MenuStartsAndQuits(){
		Load(0);
		Frames(1);
		GameObject.Find("Menu").GetComponent<MenuActions>().StartGame();
		Frames(1);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("Player"));
		Load(0);
		GameObject.Find("Menu").GetComponent<MenuActions>().QuitGame();
		Assert.True(Application.quitAsked);
	}

	[Fact]
	public void ArrowsWalkAndTurn(){
		Transform player = Load(1);
		Walk(1, 10);
		// Ten frames at 0.1 a frame: one unit north.
		Near(new Vector3(0, 0, 1), player.position);
		Input.axes["Horizontal"] = 1;
		Frames(60);
		Near(new Vector3(1, 0, 0), player.forward);
		Input.axes.Clear();
		Walk(1, 10);
		Near(new Vector3(1, 0, 1), player.position);
	}

	[Fact]
	public void TiltWalksAndGyroscopeTurns(){
		Transform player = Load(1);
		// An acceleration z of -1 moves the player north as Vertical 1 does; an x of 0.3 alone
		// leaves it in place.
		Input.acceleration = new Vector3(0, 0, -1);
		Frames(10);
		Near(new Vector3(0, 0, 1), player.position);
		Input.acceleration = new Vector3(0.3f, 0, 0);
		Frames(10);
		Near(new Vector3(0, 0, 1), player.position);
		Input.acceleration = Vector3.zero;
		Input.gyro.rotationRateUnbiased = new Vector3(0, -9, 0);
		Frames(10);
		Near(new Vector3(1, 0, 0), player.forward);
	}

	[Fact]
	public void WallSoundPlaysWhereHitAndFades(){
		IntoTheWall(true);
		AudioSource wallSound = Sound("WallSound");
		Assert.True(wallSound.isPlaying);
		Near(new Vector3(-2.5f, 0, 0), wallSound.transform.position);
		// On Android, effect 111 plays at the hit and is stopped one frame later.
		Assert.Equal(111, TouchSense.instance.playing);
		Frames(1);
		Assert.Null(TouchSense.instance.playing);
		FadesOut(wallSound);
	}

	[Fact]
	public void OldWallSoundFollowsThePlayer(){
		Transform player = IntoTheWall();
		player.Rotate(0, 90, 0);
		Walk(1, 10);
		Frames(1);
		AudioSource oldWallSound = Sound("OldWallSound");
		Assert.True(oldWallSound.isPlaying);
		// Walking north 10 frames from (-2, 0, 0) ends at (-2, 0, 1); the sound sits at that z on
		// the Wall's far side, while the Wall itself stays put.
		Near(new Vector3(-4, 0, 1), oldWallSound.transform.position);
		Near(new Vector3(-3, 0, 4), GameObject.Find("Wall").transform.position);
		player.Rotate(0, 90, 0);
		Walk(1, 5);
		FadesOut(oldWallSound);
	}

	[Fact]
	public void DoorOccludesTheGoalUntilTheCheckpoint(){
		Transform player = Load(1);
		Frames(160);
		AudioSource goal = Sound("Goal");
		Assert.Equal(0.2f, goal.volume);
		Assert.Equal(180, goal.spread);
		// 40 frames bring the player to z 4, into the checkpoint, after which the goal plays at
		// full volume with no spread.
		Walk(1, 40);
		Frames(160);
		Assert.Equal(1, goal.volume);
		Assert.Equal(0, goal.spread);
		// The victory clip is made 5 s long, 250 frames.
		player.GetComponents<AudioSource>()[0].clipLength = 5;
		player.GetComponent<PlayerScript>().PlayVictory();
		Frames(70);
		foreach(AudioSource source in Engine.objects.SelectMany(o => o.GetComponents<OccludableAudio>()).Select(o => o.audio)){
			Assert.Equal(0, source.volume);
			Assert.False(source.loop);
		}
	}

	[Fact]
	public void CheckpointOpensTheDoorAndGoes(){
		Transform player = Load(1);
		// The player enters the checkpoint box, z 3.5 to 4.5, once closer than its 0.5 radius; the
		// Door then stands 5 to the east.
		Walk(1, 35);
		Assert.True(player.GetComponents<AudioSource>()[2].isPlaying);
		Near(new Vector3(5, 0, 8), GameObject.Find("Door").transform.position);
		Assert.False(Sound("Checkpoint").loop);
		Frames(70);
		Assert.Null(GameObject.Find("Checkpoint"));
	}

	[Fact]
	public void GoalWinsAndEnemyLoses(){
		foreach(int level in new[] { 1, 3 }){
			Transform winner = Load(level);
			winner.position = new Vector3(0, 0, 12);
			Frames(2);
			Assert.True(winner.GetComponents<AudioSource>()[0].isPlaying);
			Frames(50);
			// Level 3's goal leads back to the menu, 0.
			Assert.Equal(level == 3 ? 0 : level + 1, Application.loadedLevel);
		}
		Transform loser = Load(2);
		loser.position = new Vector3(8, 0, 0);
		Frames(2);
		Assert.True(loser.GetComponents<AudioSource>()[1].isPlaying);
		Assert.Null(TouchSense.instance.playing);
		Frames(50);
		Assert.Equal(2, Application.loadedLevel);
		// Level 2 was opened again, so a new Player stands there.
		Assert.NotSame(loser, GameObject.Find("Player").transform);

		Transform player = Load(1, true);
		Frames(1);
		// At the origin, then at x 1 and x 4 on the line to the enemy at x 8, the effects read are
		// 53, 52 and 45.
		Assert.Equal(53, TouchSense.instance.playing);
		player.position = new Vector3(1, 0, 0);
		Frames(55);
		Assert.Equal(52, TouchSense.instance.playing);
		player.position = new Vector3(4, 0, 0);
		Frames(45);
		Assert.Equal(45, TouchSense.instance.playing);
	}

	[Fact]
	public void ButtonsSwitchCamerasAndGoToTheMenu(){
		// Cleared first, so the assertion below shows that a script set it.
		Screen.sleepTimeout = 0;
		PlayerScript player = Load(1).GetComponent<PlayerScript>();
		Frames(1);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Camera top = GameObject.Find("HighCamera").GetComponent<Camera>(), own = GameObject.Find("PlayerCamera").GetComponent<Camera>();
		player.SwitchCamera();
		Assert.True(top.enabled && !own.enabled);
		player.SwitchCamera();
		Assert.True(own.enabled && !top.enabled);
		player.DisplayMenu();
		Frames(1);
		Assert.Equal(0, Application.loadedLevel);
		Assert.False(Application.quitAsked);
	}

	[Fact]
	public void LightsRampUpAndDown(){
		Load(1);
		Light[] lights = { GameObject.Find("BlinkingLight").light, GameObject.Find("FlashingLight").light };
		Frames(5);
		Assert.All(lights, l => Assert.Equal(2.5f, l.intensity, 3));
		Frames(5);
		Assert.All(lights, l => Assert.Equal(5, l.intensity, 3));
		Frames(11);
		Assert.All(lights, l => Assert.Equal(0, l.intensity, 3));
	}

	[Fact]
	public void KeyMovesTotoUpAndDeactivatesIt(){
		Load(1);
		GameObject toto = GameObject.Find("toto");
		Frames(1);
		Input.anyKeyDown = true;
		Frames(2);
		Near(new Vector3(0, 1, 0), toto.transform.position);
		Assert.False(toto.activeSelf);
		// A second key finds no toto and must not throw
		TextWriter console = Console.Error;
		StringWriter errors = new StringWriter();
		// Engine.Send catches script exceptions and writes them to Console.Error, so an empty
		// capture shows none was thrown.
		Console.SetError(errors);
		Input.anyKeyDown = true;
		Frames(1);
		Console.SetError(console);
		Assert.Empty(errors.ToString());
	}
}
