using UnityEngine;

public class MoveWithArrows : MonoBehaviour {

	private CharacterController Controller;

	void Start () {
		Controller = GetComponent<CharacterController>();
	}
	
	void Update () {
		Vector3 forward = Vector3.zero;
		Vector3 rotation = Vector3.zero;
		
		//change the speed of the player based on the vertical axis controled by the arrows
		forward.z = Input.GetAxis("Vertical")*Time.deltaTime*5;
		
		//change the rotation of the player based on the horizontal axis controled by the arrows
		rotation.y = Input.GetAxis("Horizontal")*Time.deltaTime*75;
		
		//converts move directions from global to local (left right up down)
		forward = Controller.transform.InverseTransformDirection(forward);
	
		//reverse the direction of the movement depending on the device
		forward.x = forward.x * -1f;
		
		//move with the new forward value
		Controller.Move(forward);
		
		//move in the new rotation value
		transform.Rotate(rotation);		
	}
}
