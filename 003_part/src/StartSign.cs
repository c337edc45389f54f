using UnityEngine;
using System.Collections;

[System.Serializable]
public class StartSign : MonoBehaviour {
	private Vector3 p0;		// Initial position of the jump
	
	public Texture2D[] textures;	// The sign textures

	// Use this for initialization
	public void Start () {
		p0 = new Vector3(4.9f, -6.4f, 3);
	}
	
	public void OnEnable () {
		StartCoroutine("Display");				// Start displaying the sign
		// The sign jumps back to p0 each time it is enabled, and the coroutine restarts from t =
		// 0.
		transform.position = p0;
	}
	
	public void OnDisable () {
		StopCoroutine("Display");
	}
	
	public IEnumerator Display () {
		// Show the level's sign texture and float it upwards
		GetComponent<Renderer>().material.mainTexture = textures[GameManager.Level-1];
		
		float t = 0;
		float dur = 2.5f;
		while (t < 1) {
			transform.position = p0 + Vector3.up * t * 0.5f;
			
			// dur 2.5 makes the sign rise 0.5 units over 2.5 seconds.
			t += Time.deltaTime/dur;
			yield return null;
		}
		
		// Disabling fires OnDisable, which stops this coroutine.
		gameObject.active = false; // Go home
	}
}
