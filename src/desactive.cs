using UnityEngine;

public class desactive : MonoBehaviour {

	private GameObject toto;
	void Start () {
	
	}

	void Update () {
		// Searched every frame; once deactivated Find no longer returns it, so there is nothing left to do.
		toto =GameObject.Find("toto");
		if(Input.anyKeyDown && toto != null){
			toto.transform.Translate(0,1,0);
			toto.SetActive(false);
		}
	}
}
