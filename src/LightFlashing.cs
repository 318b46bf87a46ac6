/*
 * Loops the light's intensity between zero and defaultLightIntensity, flipping increase once
 * MoveTowards reaches either exact end.
 */
using UnityEngine;

public class LightFlashing : MonoBehaviour {
	
	public float defaultLightIntensity = 5.0f;
	public float flashingSpeed = 5.0f;
	private bool increase = true;

	void Start () {
	
	}
	
	void Update () {
	
		if(gameObject.light.intensity == 0){
			increase = true;
		}
		else if(gameObject.light.intensity == defaultLightIntensity){
			increase = false;
		}
			
		if(increase){
			gameObject.light.intensity = Mathf.MoveTowards(gameObject.light.intensity,defaultLightIntensity, Time.deltaTime * flashingSpeed * defaultLightIntensity);
		}
		else{
			// A full fade from 5 to 0 at speed 5 moves 25 units per second, taking 0.2 s.
			gameObject.light.intensity = Mathf.MoveTowards(gameObject.light.intensity,0, Time.deltaTime * flashingSpeed * defaultLightIntensity);
		}
	}
}
