/*
 * Pulses the attached light between zero and defaultLightIntensity, reversing direction whenever
 * MoveTowards lands exactly on either end.
 */
using UnityEngine;

public class LightBlinking : MonoBehaviour {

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
			// Step scales with defaultLightIntensity, so each ramp lasts 1/flashingSpeed seconds:
			// 0.2 s at the defaults.
			gameObject.light.intensity = Mathf.MoveTowards(gameObject.light.intensity,defaultLightIntensity, Time.deltaTime * flashingSpeed * defaultLightIntensity);
		}
		else{
			gameObject.light.intensity = Mathf.MoveTowards(gameObject.light.intensity,0, Time.deltaTime * flashingSpeed * defaultLightIntensity);
		}
	}
}
