/*
 * While vindmoelle is broken, blinks the renderer on for 1 second and off for 0.9, then re-arms by
 * setting t back to 1; nothing starts until t is first 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class bd : MonoBehaviour {

	public WindEnergy vindmoelle;
	public int t;
	
	public void Start () {
		GetComponent<Renderer>().enabled = false;
	}

	public void Update () {
		if(t == 1 && vindmoelle.broken)
		{
			StartCoroutine(this.repairIcon());
			t = 0;
		}

	}

	public IEnumerator repairIcon () {
		GetComponent<Renderer>().enabled = true;

		yield return new WaitForSeconds(1);

		GetComponent<Renderer>().enabled = false;

		yield return new WaitForSeconds(0.9f);

		t = 1;
	}
}
