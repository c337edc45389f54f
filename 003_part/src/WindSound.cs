using UnityEngine;
using System.Collections;

[System.Serializable]
public class WindSound : MonoBehaviour {


	public float v;
	public float tmpV;
	public int s ; //match to windstrength for loaded scense
	public float t;
	public float Vol;
	public float LerpTime;

    public WindSound()
        : base() {
        this.s = 1;
    }

    // Update is called once per frame
    public void Update() {
        int currentS = s;
        s = GameManager.windStrength;        //get current windstrength 
        // On a change the old target becomes the start and the new one is 0.25 per strength step,
        // e.g. strength 3 gives 0.75.
        if (currentS != s) {
            StopCoroutine("initTime");
            StartCoroutine("initTime");
            tmpV = v;
            v = 0.25f * s;
        }
        // t runs from 0 to about 1 over one second, so the volume slides from tmpV to v in that
        // second.
        LerpTime = t;
        Vol = Mathf.Lerp(tmpV, v, LerpTime);         //match current volume with windstergth
        ((AudioSource)GetComponent("AudioSource")).volume = Vol;
    }

	public IEnumerator initTime () { //initiating a time ctex so the wind sound lerps to first value when starting scene
		// Update stops the previous slide first, so only this one moves t.
		t = 0;
		while (t < 1f) {
			t += Time.deltaTime;
			yield return null;
		}
	}
}
