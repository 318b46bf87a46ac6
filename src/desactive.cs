using UnityEngine;

public class desactive : MonoBehaviour {

	private GameObject tata;
	void Start () {
	
	}

	void Update () {
		// Searched every frame; once deactivated Find no longer returns it, so there is nothing left to do.
		tata =GameObject.Find("toto");
		if(Input.anyKeyDown && tata != null){
			tata.transform.Translate(0,1,0);
			tata.SetActive(false);
		}
	}
}
