/*
 * Plays the jingles clip at index sound on the AudioSource, replacing whatever clip it held.
 */
using UnityEngine;

[System.Serializable]
public class PlayJingles : MonoBehaviour {

	public AudioClip[] jingles;


	public void PlaySound (int sound) {
		((AudioSource)GetComponent("AudioSource")).clip = jingles[sound];
		((AudioSource)GetComponent("AudioSource")).Play();
		
		if (!((AudioSource)GetComponent("AudioSource")).isPlaying)
			((AudioSource)GetComponent("AudioSource")).Stop();
	}
}
