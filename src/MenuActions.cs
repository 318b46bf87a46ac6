/*
 * Button handlers that load build scene 1 or quit the application.
 */
using UnityEngine;

public class MenuActions : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void StartGame(){
		Application.LoadLevel(1);
	}
	
	public void QuitGame(){
		Application.Quit();
	}

}
