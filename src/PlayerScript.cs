using UnityEngine;

public class PlayerScript : MonoBehaviour {
	/// <summary>
	/// Order matters: index 0 is the victory sound, 1 defeat, 2 checkpoint.
	/// </summary>
	private AudioSource[] AudioSources;
	private bool levelWon = false;
	private bool levelLost = false;

	void Start () {
		AudioSources = GetComponents<AudioSource>();

		//avoid the  device to stand by
 		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void Update () { 
		// Waits for the message clip to finish before loading, so it is heard in full.
		if(levelWon && !AudioSources[0].isPlaying){
			//if we won and the win message has finished than load next level  
			if(Application.loadedLevel <= 2)
				Application.LoadLevel(Application.loadedLevel+1);
			else
				Application.LoadLevel(0); 
		}
		else if(levelLost && !AudioSources[1].isPlaying){
			//if we lost and the lose message has finished than load the same level 
			Application.LoadLevel(Application.loadedLevel);
		}     
	}

	//switch the camera on the click of the button
	public void SwitchCamera(){
		// Both camera objects must exist by these names; exactly one stays enabled.
		Camera TopCamera = GameObject.Find("HighCamera").GetComponent<Camera>();
		Camera CurrentCamera = GameObject.Find("PlayerCamera").GetComponent<Camera>();
		
		if(!TopCamera.enabled){
			TopCamera.enabled = true;
			CurrentCamera.enabled = false;
		}else{
			CurrentCamera.enabled = true;
			TopCamera.enabled = false;
		}
	}

	//go to the menu on the click of the menu button 
	public void DisplayMenu(){
		Application.LoadLevel(0);  
	}

	//called by a soundReached script bound on a sound on arrive 
	public void PlayVictory(){
		if(!AudioSources[0].isPlaying)
		   AudioSources[0].Play();
		// The flag stays set until the scene reloads, so the level stays ended.
		levelWon = true;
	}

	//called by a soundReached script bound on a sound if the player reach it 
	public void PlayDefeat(){
		if(!AudioSources[1].isPlaying)
		   AudioSources[1].Play();
		levelLost = true;
	}

	//called by a soundReached script bound on a sound if the player reach it 
	public void PlayCheckpoint(){
		if(!AudioSources[2].isPlaying)
		   AudioSources[2].Play();
	}

	//return if the level is ended so we stop treatments 
	public bool isLevelEnded(){
		// Either outcome ends the level; OccludableAudio stops occlusion once this is true.
		if(levelWon || levelLost)
			return true;
		else
			return false;
	}
}
