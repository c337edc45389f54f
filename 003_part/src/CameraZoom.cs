/*
 * Each physics step, eases the camera toward a target transform's position and rotation by
 * blendSpeed. The target is @base, except in GameManager.Stage 2, where the focus point indexed by
 * GameManager.textCounter is used if it is set. done reports when the camera is within 2 units of
 * that target.
 */
using UnityEngine;

[System.Serializable]
public class CameraZoom
        : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform @base;
    public UnityEngine.Transform[] focuspoints;

    public float blendSpeed;
    
    public CameraZoom() 
    {
    }

    public virtual bool done()
    {
		var  tn = this.@base;
		if(GameManager.Stage == 2 && focuspoints[GameManager.textCounter])
			tn = focuspoints[GameManager.textCounter];
		
		return (tn.position - this.transform.position).magnitude < 2.0f;
    }

    public virtual void FixedUpdate() 
    {
		Transform tn = this.@base;
		
		if(GameManager.Stage == 2 && focuspoints[GameManager.textCounter])
			tn = focuspoints[GameManager.textCounter];

		// Covers a fixed fraction of the remaining gap each step; for example, blendSpeed 0.1
		// closes 10%.
		this.transform.position = this.transform.position + (tn.position - this.transform.position)*this.blendSpeed;
		this.transform.rotation = UnityEngine.Quaternion.Slerp(this.transform.rotation, tn.rotation, this.blendSpeed);

	}

    public virtual void Main()
    {
    }
		
}
