using UnityEngine;
using System.Collections;

[System.Serializable]
public class RandomLights : MonoBehaviour {

	public Transform[] windows; //array of windows in the town
	/// <summary>
	/// Stops a new IdleLight coroutine starting while one is still waiting.
	/// </summary>
	private bool isON; //bool to make sure the light is not called twice
	public int frequency; //1 in frequency chance of light on for each window
    public RandomLights()
        : base() {
        this.frequency = 3;
    }

	// Use this for initialization

	public void Start () { //offset to counter synchronisation
		float offset = Random.Range(-1.0f, 1.0f);
		isON = true;
		StartCoroutine(IdleLight());
	}
	
	// Update is called once per frame

	public void Update () {
		float currentTime = GameManager.timeOfDay;
		//Condition when the windows are turned on
		if((currentTime > 0.73f && currentTime < 1) || GameManager.Stage == 1)
		{
			if(!isON) //check if this has been called already
			{
				isON = true;
				StartCoroutine(IdleLight()); //call the coroutine
			}

		}
		else //turn them off when its not dark or dusk
		{
			// Outside the dark window every window is forced off each frame.
			for(int i = 0; i <= windows.Length-1;i++)
				windows[i].GetComponent<Renderer>().enabled = false;
		}
	}

	//going throug each window and setting the "random" state of the light
	public IEnumerator IdleLight ()
	{
		for(int i = 0; i <= windows.Length-1;i++) {
			windows[i].GetComponent<Renderer>().enabled = false;
			// Range(0, frequency) excludes frequency, so each window is lit with chance 1 in
			// frequency, e.g. 1 in 3 by default.
			int l = Random.Range(0, frequency);	
			if (l == 0) {	
				windows[i].GetComponent<Renderer>().enabled = true;
			} else
				windows[i].GetComponent<Renderer>().enabled = false;
		}
				
				//wait between 5 and 10 seconds
		yield return new WaitForSeconds(Random.Range(5, 10));
		// Only after the wait can Update start the next shuffle, so states change every 5 to 9
		// seconds.
		isON = false;
	}
}
