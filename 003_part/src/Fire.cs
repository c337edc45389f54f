/*
 * Every 0.4 seconds, while GameManager.ECoal is positive, shows the renderer and alternates its
 * texture between fire2 and fire1; otherwise hides it.
 */
using UnityEngine;

// Fire animation that follows the coal output.

[System.Serializable]
public class Fire : MonoBehaviour {

	public Texture2D fire1;
	public Texture2D fire2;

	public float count = 0;

	public bool t = false;
	public float CoalBurn;

	public virtual void Update () {		
		CoalBurn = GameManager.ECoal;
		
		count += Time.deltaTime;
	
		if(count >= 0.4f) {
			Burn();

			// Reset to 0 rather than reduced by 0.4, so leftover frame time is dropped.
			count = 0;
		}
		
	}

	public virtual void Burn () {
		
		if(CoalBurn > 0) {
			GetComponent<Renderer>().enabled = true;
			if (t == false) {
				GetComponent<Renderer>().material.mainTexture = fire2;
				t = true;
			}else{
				GetComponent<Renderer>().material.mainTexture = fire1;
				t = false;
			}
		} else {
			GetComponent<Renderer>().enabled = false;
		}
	}
}
