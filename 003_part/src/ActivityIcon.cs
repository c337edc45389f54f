/*
 * Pops up a randomly chosen texture that drifts upward, then deactivates its own object. Start
 * stores the resting position and hides the renderer, and each enable runs Display, which first
 * waits 0.5 to 2 seconds, so p0 is already stored on first use.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class ActivityIcon
        : UnityEngine.MonoBehaviour
{
    private UnityEngine.Vector3 p0;
    private UnityEngine.Vector3 s0 ;
    public UnityEngine.Texture2D[] textures;
    
    public ActivityIcon() 
    {
    }

    public virtual void Start()
    {
		this.p0 = this.transform.position;
		this.s0 = this.transform.localScale;
		this.GetComponent<Renderer>().enabled = false;
    }

    public virtual void OnEnable()
    {
		StartCoroutine("Display");
    }

    public virtual void OnDisable()
    {
		StopCoroutine("Display");
    }

    public virtual  IEnumerator Display ()
    {
		yield return new WaitForSeconds(Random.Range(0.5f, 2.0f));
		this.GetComponent<Renderer>().enabled = true;
		this.GetComponent<Renderer>().material.mainTexture = this.textures[Random.Range(0, this.textures.Length)];
		float t=0;
		// With dur at 2, t reaches 1 after about two seconds, lifting the icon at most 0.5 units
		// above p0.
		var  dur = 2;
		while(t < 1)
		{
			this.transform.position = this.p0 + UnityEngine.Vector3.up*t*0.5f;
			t += UnityEngine.Time.deltaTime / dur;
			yield return null;
		}
		this.GetComponent<Renderer>().enabled = false;
		this.gameObject.active = false;
    }
    public virtual void Main()
    {
    }


}
