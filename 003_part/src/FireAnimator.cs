/*
 * Scales the object's height toward the value given to SetIntensity while a coroutine swaps the
 * child renderer's main texture between two textures every changeDelay seconds.
 */
using UnityEngine;
using System.Collections;

// Fire animation for the plants.

[System.Serializable]
public class FireAnimator : MonoBehaviour {
	public Texture[] fireTextures;
	public float changeDelay;
	
	private float intensity;
	
	public FireAnimator () {
		// FireAnimation reads indices 0 and 1, so two slots are needed.
		fireTextures = new Texture[2];
	}
	
	public virtual void Awake () {
		// Starts with zero height so the flame grows in once an intensity is set.
		transform.localScale = new Vector3(1f,0f,1f);
	}

	public virtual void Start () {
		StartCoroutine(FireAnimation());
	}
	
	public virtual void SetIntensity (float value) {
		intensity = value;
	}

	public virtual void Update () {
		Vector3 targetScale = new Vector3(1f, intensity, 1f);
		// Moving a fraction 5 times deltaTime each frame approaches the target height smoothly.
		transform.localScale = Vector3.Lerp(transform.localScale, targetScale, 5 * Time.deltaTime);
	}
	
	public virtual IEnumerator FireAnimation () {
		Material mat = GetComponentInChildren<Renderer>().material;
		
		// A random start delay keeps several fires from swapping textures in step.
		float offset = Random.Range(0f, changeDelay);
		yield return new WaitForSeconds(offset);
		while (true) {
		   mat.SetTexture("_MainTex", fireTextures[0]);
		   yield return new WaitForSeconds(changeDelay);
		   mat.SetTexture("_MainTex", fireTextures[1]);
		   yield return new WaitForSeconds(changeDelay);
		} 
	}
	
}
