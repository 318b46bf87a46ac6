using UnityEngine;

/// <summary>
/// Wall sound played through a child object that follows the player while in contact.
/// </summary>
public class oldAgainstWall : MonoBehaviour {
	private Transform Player;
	private Transform childBody;
	private AudioSource audioChild;
	private TouchSense Vibration;
	private Vector3 lastPos;
	public float volumeFadeSpeed =0.75f; 
	private float defaultVolume;
	/// <summary>
	/// Android-only vibration; Vibration stays null on other platforms.
	/// </summary>
	private bool isVibrating,vibrate, startMovingAgainstWall, stopMovingAgainstWall;
	
	void Start () {
		Player = GameObject.Find("Player").GetComponent<CharacterController>().transform;

		if(Application.platform == RuntimePlatform.Android)
			vibrate = true;
		if(vibrate)
			Vibration = TouchSense.instance;

		//set the default volume
		defaultVolume = audio.volume; 

		//get the child gameObcject 
		childBody = gameObject.GetComponentsInChildren<Transform>()[1];
		audioChild = gameObject.GetComponentsInChildren<AudioSource>()[1];

	}
	
	void Update () {
		//we moved in an other direction
		if(startMovingAgainstWall){

			//enable the vibration
			if(vibrate){
				Vibration.playBuiltinEffect(111);
				isVibrating = true;
			}
			//reset the volume 
			audioChild.volume = defaultVolume;
			// Replays from full volume each time movement against the wall starts.
			audioChild.Play();
			startMovingAgainstWall = false;
		}

		//we stopped against the wall
		if(stopMovingAgainstWall){

			//fade out the sound
			audioChild.volume = Mathf.MoveTowards(audioChild.volume,0,Time.deltaTime * volumeFadeSpeed);

			//when the volume is null, pause the sound and reset the position
			if(audioChild.volume == 0){
				// Once silent, the child returns to its local origin and the fade stops.
				audioChild.Pause();
				childBody.localPosition = Vector3.zero;
				stopMovingAgainstWall = false;
			}
			
			//stop the vibration
			if(vibrate && isVibrating){
				Vibration.stopPlayingBuiltinEffect();	
				isVibrating = false;
			}
		}
		
		//save the current position
		lastPos = Player.position; 

	}
	
	void OnCollisionEnter( Collision collision)
	{	
		//if we were not already againts a wall
		 if(collision.collider.name == "Player"){

			startMovingAgainstWall = true;
			print("start");
		}
		print("o");
	}

	void OnCollisionStay( Collision collision){

		 if(collision.collider.name == "Player"){

			//if we are not moving and the sound is so louder we need to fade it out
			if(Player.position - lastPos == Vector3.zero){
				if(audioChild.volume == defaultVolume)
					stopMovingAgainstWall = true;
				}

			//we are moving but have to increase the sound
			else if(Vector3.Distance(Player.position,lastPos)>= 0.04 && audioChild.volume != defaultVolume){
				startMovingAgainstWall = true;
			}

			//follow the player
			childBody.position = new Vector3(Player.position.x-2, 0, Player.position.z);
			print("stay");
		}
	}

	void OnCollisionExit( Collision collision){
		
		 if(collision.collider.name == "Player"){
			// Leaving contact always fades out the sound.
			stopMovingAgainstWall = true;
			print("stop");
		}
	}
}
