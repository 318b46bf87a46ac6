using UnityEngine;

public class SoundReached : MonoBehaviour {

	//utilisation des script sur les autres gamobjets
	private PlayerScript PlayerScript;
	private OccludableAudio occAud;

	private Transform Player;
	private Transform Door;
	private CharacterController Controller;
	private TouchSense Vibration;

	public bool lastSound;
	public bool enemy;
	public bool checkpoint;
	public float volumeFadeSpeed = 0.1f;
	private float sourceDistance;
	private float lastTime;
	/// <summary>
	/// Starts at 1 second; shrinks as the player gets closer to an enemy.
	/// </summary>
	private float vibrationTempo = 1f;
	private bool vibrate;

	void Awake () {
		occAud = GetComponent<OccludableAudio>();

		//get the player and its script
		Controller = GameObject.Find("Player").GetComponent<CharacterController>();
		Player =Controller.transform;
		this.PlayerScript = Controller.GetComponent<PlayerScript>();

		// Only enemy sounds vibrate, and only on Android.
		if(Application.platform == RuntimePlatform.Android && enemy)
			vibrate = true;
		if(vibrate)
			Vibration = TouchSense.instance;	

		// Every scene using this script needs an object named "Door".
		Door = GameObject.Find("Door").GetComponent<Transform>();
	   
	}
	
	void Update () {
		//timer for the vibration
		if(Time.time - lastTime > vibrationTempo && !occAud.getLinecast()){
			sourceDistance = Vector3.Distance(Player.position,this.transform.position);
			//calculate the distance and the time beetween vibration according to the distance
			if(vibrate){
				// Under 5 units pulses every 0.4 s, under 7.5 every 0.8 s, under 10 every 1 s;
				// farther gives none.
				if(sourceDistance < 5){
					Vibration.playBuiltinEffect(45);
					vibrationTempo = 0.4f;
				}
				else if(sourceDistance < 7.5f){
					Vibration.playBuiltinEffect(52);
					vibrationTempo = 0.8f;
				}
				else if(sourceDistance < 10f){
					Vibration.playBuiltinEffect(53);
					vibrationTempo = 1f;
				}
			}
			// Resets even without vibration, so distance is only rechecked each interval.
			lastTime = Time.time;
		}
	}
	
	void OnTriggerEnter(Collider other){
		// Matches the player by object name; the flags are checked in order enemy, checkpoint,
		// lastSound.
		if(other.name == "Player"){

			//call the fonction in player script attached to the gameobject named Player
			//call the script on this gameobject because we know who we are
			if(enemy){
				this.PlayerScript.PlayDefeat();
				}    
			//activate the checkpoint if we reached one
			else if(checkpoint){
				this.PlayerScript.PlayCheckpoint();
				occAud.mute();
				// Slides the door 5 units along its local right axis, once per trigger entry.
				Door.Translate(Vector3.right * 5f);
			}
			//activate the ending sound if we reached it somehow 	
			else if(lastSound){
				this.PlayerScript.PlayVictory();
			}
		}
	}

	//destroy the gameobject wich reached the checkpoint sound
	void OnTriggerStay(Collider other){
		// Removes the checkpoint once mute has faded its volume to 0 while the player stays
		// inside.
		if(checkpoint)
		if(audio.volume == 0)
			Destroy(gameObject);
	}
}
