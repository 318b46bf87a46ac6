using UnityEngine;

public class OccludableAudio : MonoBehaviour {

	private Transform Player;
	private PlayerScript playerScript;
	public float occludedVolume = 0.2f;
	public float volumeFadeSpeed = 0.8f;
	public float spreadFadeSpeed = 60;
	public LayerMask Mask;
	private float occludedSpread = 180;
	private float defaultSpread ;
	private float defaultVolume;
	private float maxVolume;
	private float spreadTarget;
	private float volumeTarget;
	private bool linecast = true;

	void Start () {
		// Requires an object named "Player" with a CharacterController and PlayerScript.
		Player =GameObject.Find("Player").GetComponent<CharacterController>().transform;
		playerScript = Player.GetComponent<PlayerScript>();

		//set default volume
		maxVolume = audio.volume;
		// Kept so unmute can restore maxVolume after mute sets it to 0.
		defaultVolume = maxVolume;

		//set default spread
		defaultSpread = audio.spread;
	}
	
	void Update () {
		//if the level is ended we need to fade the sound 
		if(playerScript.isLevelEnded()){
			//fade the sound 
			audio.volume = Mathf.MoveTowards(audio.volume,0,Time.deltaTime * volumeFadeSpeed);
			//disable the loop for the sound if he has it 
			audio.loop = false;
			// Skips occlusion while the level ends so the fade to 0 is not undone.
			return;
		}

		//Linecast between player and the sound 
		//if we hit something we are occluded so the volume of the sound drops
		if(Physics.Linecast(Player.position,transform.position,Mask.value)){
			//we're occluded
			volumeTarget = occludedVolume;
			// Occluded sources spread to 180 degrees, sounding diffuse rather than directional.
			spreadTarget = occludedSpread;
		   	linecast = true;
		}

		//nothing on the path
		else {
			volumeTarget = maxVolume;
			spreadTarget = defaultSpread;
			// Exposed through getLinecast; SoundReached only vibrates when this is false.
			linecast = false;
		}
		
		//crossfade volume and spread to the right values
		audio.volume = Mathf.MoveTowards(audio.volume,volumeTarget,Time.deltaTime * volumeFadeSpeed);
		// At 60 degrees per second, going from 0 to full occluded spread takes 3 seconds.
		audio.spread = Mathf.MoveTowards(audio.spread,spreadTarget,Time.deltaTime * spreadFadeSpeed);
	}

	//mute the sound because a checkpoint has been reached 
	public void mute(){
		// Update then fades the volume to 0 at volumeFadeSpeed instead of cutting it.
		maxVolume = 0;
		audio.loop = false;
	}

	//unmute the sound
	public void unmute(){
		//if its not done than it will stop playing 
		audio.loop = true;
		// A non-looping clip may have finished, so it is restarted.
		if(!audio.isPlaying)
			audio.Play();
		maxVolume = defaultVolume; 
	}	
	
	//send the linecast result to an other class 
	public bool getLinecast(){
		return linecast;
	}
}
