/*
 * When a collider tagged BioMass enters, hands its parent transform to Crane.Grab and plays this
 * object's sound.
 */
using UnityEngine;

[System.Serializable]
public class CraneTrigger : MonoBehaviour {
	public Crane script;
	
	public virtual void OnTriggerEnter (Collider other) {
		if(other.gameObject.tag == "BioMass") {
			script.Grab(other.transform.parent);
			GetComponent<AudioSource>().Play();
		}
	}
}
