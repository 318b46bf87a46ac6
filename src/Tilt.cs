using UnityEngine;

public class Tilt : MonoBehaviour {
	
	private CharacterController controller;
	
	void Start () {
		
		// The gyroscope must be on for rotationRateUnbiased to report values.
		Input.gyro.enabled = true;
		controller = GetComponent<CharacterController>();
	}
	
	void Update () {
		Vector3 vel = Vector3.zero;
		Vector3 forward = Vector3.zero;

		//get the acceleration values of the device
		vel.x = -Input.acceleration.x;
		// Axes are negated so tilting the device drives the player forward.
		vel.z = -Input.acceleration.z;

		//make sure the player doesnt move faster in one specific direction
		if (vel.sqrMagnitude > 1.0f) {
			// Caps the tilt vector at length 1 so diagonal tilt is not faster.
			vel.Normalize();
		}
		
		//converts move directions from global to local (left right up down)
		forward = controller.transform.InverseTransformDirection(vel);
		
		//reverse the direction of the movement depending on the device
		forward.x = forward.x * -1f;

		//move the character if the phone isnt straigth or  if tilted to the wrong side
		if(forward.sqrMagnitude > 0.2f || vel.z < -0.05f)
			controller.Move(forward * 0.1f);
		
		//rotate the character depending on the gyroscope infos
		// Turns by the device's angular rate each frame.
		controller.transform.Rotate(0, -Input.gyro.rotationRateUnbiased.y, 0);
		
	}
}
