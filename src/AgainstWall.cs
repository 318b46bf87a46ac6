using UnityEngine;

public class AgainstWall : MonoBehaviour {
	private Transform wallAudioTrans;	
	private AudioSource wallAudio;
	private CharacterController controller;
	private TouchSense Vibration;
	public float volumeFadeSpeed = 0.75f; 
	private float defaultVolume;
	private bool isVibrating;
	private bool vibrate;
	private bool isAgainstWall;

	void Start () {
		controller = GetComponent<CharacterController>();
		// Relies on child order: the fourth Transform and fourth AudioSource in the hierarchy,
		// including this object's own, are the wall sound.
		wallAudioTrans = GetComponentsInChildren<Transform>()[3];
		wallAudio = GetComponentsInChildren<AudioSource>()[3];

		// Vibration only runs on Android; elsewhere Vibration stays null and is never touched.
		if(Application.platform == RuntimePlatform.Android)
			vibrate = true;
		if(vibrate)
			Vibration = TouchSense.instance;
		
		//save default volume
		defaultVolume = wallAudio.volume; 		
	}
	
	void Update () {
		
		//we are moiving but not against a wall 
		if(controller.collisionFlags != CollisionFlags.Sides)
			isAgainstWall = false;

		//we are against the wall 
		if(isAgainstWall) { 
			//activate vibration
			if(vibrate){
				Vibration.playBuiltinEffect(111);
				isVibrating = true;
			}
			//play the wall sound and reset volume
			if(!wallAudio.isPlaying) {
				// Restores the level lowered by the previous fade before replaying.
				wallAudio.volume = defaultVolume;
				wallAudio.Play();
			}
		}
		
		//not touching anymore     
		else {
			//fade the sound
			wallAudio.volume = Mathf.MoveTowards(wallAudio.volume,0,Time.deltaTime * volumeFadeSpeed);
			// Pause rather than Stop, so the next Play continues the clip.
			if(wallAudio.volume == 0)
				wallAudio.Pause();
			
			//remove the vibration	
			if(vibrate && isVibrating){
				Vibration.stopPlayingBuiltinEffect();	
				isVibrating = false;
			}
		}
	}
	
	void OnControllerColliderHit( ControllerColliderHit hit){
		//set the position of the game object source on the point we hit the wall
		wallAudioTrans.position = hit.point;
		// Set on every hit; Update clears it once the side collision flags change.
		isAgainstWall = true;
	}
}
