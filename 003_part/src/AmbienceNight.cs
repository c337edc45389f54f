/*
 * In stage 3, fades the AudioSource toward silence before 0.7 of the day and toward 0.4 after,
 * starting playback when needed; every other stage holds it playing at 0.4.
 */
using UnityEngine;

[System.Serializable]
public class AmbienceNight : MonoBehaviour {

    public float p;

	// Update is called once per frame
	public void Update () {
		if (GameManager.Stage == 3) {
			float currentTime = GameManager.timeOfDay;


			// At exactly 0.7 neither branch runs, so the volume holds.
			if( currentTime < 0.7f ) {
				((AudioSource)GetComponent("AudioSource")).volume = Mathf.Lerp(((AudioSource)GetComponent("AudioSource")).volume, 0f, p+Time.deltaTime*10);
			}

			if( currentTime > 0.70f ) {		
				if (!((AudioSource)GetComponent("AudioSource")).isPlaying)
					((AudioSource)GetComponent("AudioSource")).Play();
				((AudioSource)GetComponent("AudioSource")).volume = Mathf.Lerp(((AudioSource)GetComponent("AudioSource")).volume, 0.4f, p+Time.deltaTime*10);
			}
		
			// Stops playback once a fade falls below 0.05.
			if( ((AudioSource)GetComponent("AudioSource")).volume < 0.05f )
				((AudioSource)GetComponent("AudioSource")).Stop();
		}

		if (GameManager.Stage != 3) {
			((AudioSource)GetComponent("AudioSource")).volume = 0.4f;
			if (!((AudioSource)GetComponent("AudioSource")).isPlaying)
				((AudioSource)GetComponent("AudioSource")).Play();
		}
	}
}
