using UnityEngine;

[System.Serializable]
public class TownClock : MonoBehaviour {

	// Update is called once per frame

	public void Update () {
		// Visible only from 0.75 of the day up to its end.
		if (GameManager.timeOfDay > 0.75f && GameManager.timeOfDay < 1f) {
			GetComponent<Renderer>().enabled = true;
		} else {
			GetComponent<Renderer>().enabled = false;
		}
	}
}
