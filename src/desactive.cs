using UnityEngine;

public class desactive : MonoBehaviour {

	private GameObject tata;
	void Start () {
	
	}

	void Update () {
		// Searched every frame; "toto" must exist, and once deactivated Find no longer returns it.
		tata =GameObject.Find("toto");
		if(Input.anyKeyDown){
			tata.transform.Translate(0,1,0);
			tata.SetActive(false);
		}
	}
}
