using UnityEngine;

// Crane 전용 기능 분리

[System.Serializable]
public class CraneTrigger : MonoBehaviour {
	public Crane script;
	
	/// <summary>
	/// The grabbed transform is the collider's parent, so the tagged collider must sit on a child
	/// object.
	/// </summary>
	public virtual void OnTriggerEnter (Collider other) {
		if(other.gameObject.tag == "BioMass") {
			script.Grab(other.transform.parent);
			GetComponent<AudioSource>().Play();
		}
	}
}
