using UnityEngine;

[System.Serializable]
public class TreeWind : MonoBehaviour {

	// Update is called once per frame
	public void Update () {
		int windStrength = GameManager.windStrength;	
		float sinus = Mathf.Sin(Time.time);

		// Abs keeps the sway on one side, from 0 up to windStrength degrees.
		transform.rotation = Quaternion.Euler(0,0,Mathf.Abs(sinus * windStrength)); // Tree sways in wind
	}}
