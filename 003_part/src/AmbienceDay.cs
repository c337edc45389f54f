/*
 * In stage 3, eases the AudioSource volume toward 0.02 early in the day cycle and toward zero from
 * 0.7 to 0.8; otherwise the volume is left as it is.
 */
using UnityEngine;

[System.Serializable]
public class AmbienceDay : MonoBehaviour {

	public int duration; 
    public AmbienceDay()
        : base() {
        this.duration = 2;
    }

    // Update is called once per frame
    public void Update() {
        if (GameManager.Stage == 3) {
            float currentTime = GameManager.timeOfDay;			
            // Each frame closes deltaTime/duration of the gap, e.g. 1/120 at 60 fps with duration
            // 2.
            if (currentTime > 0.01f && currentTime < 0.1f)
                ((AudioSource)GetComponent("AudioSource")).volume = Mathf.Lerp(((AudioSource)GetComponent("AudioSource")).volume, 0.02f, Time.deltaTime/duration);

            if (currentTime > 0.7f && currentTime < 0.8)
                ((AudioSource)GetComponent("AudioSource")).volume = Mathf.Lerp(((AudioSource)GetComponent("AudioSource")).volume, 0f, Time.deltaTime/duration);
        }
    }
}
