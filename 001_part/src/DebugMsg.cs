/*
 * Shows one on-screen message at a time through the static Display, which goes to the last
 * instance that ran Awake; Update then fades it.
 */
using UnityEngine;

public class DebugMsg : MonoBehaviour {
	private static DebugMsg instance;
	public GUIText text;
	float showTimer;
	float displayDuration;

	void Awake() {
		instance = this;
		text.enabled = false;
	}
	public static void Display(string errorMsg,float displayDuration=5f) {
		instance.showTimer = Time.unscaledTime;
		instance.displayDuration = displayDuration;
		instance.text.text = errorMsg;
	}

	void Update() {
		// Alpha stays 1 until displayDuration seconds after Display and falls to 0 over one more
		// second; e.g. shown at 10 with 5, it fades from 15 to 16.
		float alpha = 1-Mathf.InverseLerp(showTimer+displayDuration,showTimer+displayDuration+1,Time.unscaledTime);
		text.color = new Color(1,1,1,alpha);
		text.enabled = alpha>0;
	}
}
