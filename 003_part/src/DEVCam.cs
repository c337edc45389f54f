using UnityEngine;
using System.Collections;

// Swings the camera to a fixed pose and back; for development and demos.

[System.Serializable]
public class DEVCam : MonoBehaviour {
	public Transform[] targets;
	public Transform cam;
	private Vector3[] targetPos;
	private Quaternion[] targetRot;
	
	private bool home = true;
	private bool swapping;
	
	public virtual void Start () {
		// Slot 0 keeps the starting camera pose; target poses follow from slot 1.
		targetPos = new Vector3[targets.Length + 1];
		targetRot = new Quaternion[targets.Length + 1];
		
		targetPos[0] = cam.position;
		targetRot[0] = cam.rotation;
		
		int i = 1;
		// Each target's pose goes into its own slot, from slot 1 on.
		foreach(var t in targets) {
			targetPos[i] = t.position;
			targetRot[i] = t.rotation;
			i++;
		}
	}

	public virtual void Update () {
		if(Input.GetKeyDown("c") && !swapping) {
			StartCoroutine(swap());
		}
	}
	
	public virtual IEnumerator swap () {
		float t = 0;
		swapping = true;
		while(t < 1) {
			// Cosine ease from 0 to 1 over t 0..1.
			float tp = Mathf.Cos(t*Mathf.PI + Mathf.PI) * 0.5f + 0.5f;
			
			if(home) {
				cam.position = Vector3.Lerp(targetPos[0], targetPos[1], tp);
				cam.rotation = Quaternion.Lerp(targetRot[0], targetRot[1], tp);		
			} else {
				cam.position = Vector3.Lerp(targetPos[1], targetPos[0], tp);
				cam.rotation = Quaternion.Lerp(targetRot[1], targetRot[0], tp);	
			}
			// One swap takes about 4 seconds; c is ignored until it ends.
			t += Time.deltaTime * 0.25f;
			yield return null;
		}
		home = !home;
		swapping = false;
	}
}
