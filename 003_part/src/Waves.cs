using UnityEngine;

[System.Serializable]
public class Waves : MonoBehaviour {
	public Transform wave;
	public float waveT;
	
	public void Start () {
		// A random start phase keeps waves from pulsing together.
		float idle = Random.Range(0f, 0.8f);
		waveT += idle;
	}
	
	public void Update () {

			// One wave cycle lasts two seconds; the modulo wraps waveT back into 0 to 1.
			waveT += Time.deltaTime/2;
			waveT = waveT%1;
			
			wave.localScale = Vector3.one * (0.1f + waveT);	// Scale the wave from a small circle to a big circle
			// Alpha falls from 0.9 to -0.1, so the wave turns invisible shortly before it
			// restarts.
			wave.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1,1,1, 0.9f-waveT));	// ... and fade it towards pellucid
	
		
	}
}
