/*
 * Blinks the renderer in stage 3 while the wind strength equals targetGear, the windmill's gear
 * does not, and vindmoelle is not broken; otherwise it hides the renderer.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class gearicon
        : UnityEngine.MonoBehaviour
{
    public WindEnergy vindmoelle;
    /// <summary>
    /// Is 1 when a new blink may start; icon sets it back to 1 after its 1.9-second cycle of
    /// showing and pausing.
    /// </summary>
    public int t;
    public int targetGear = 1;
    
    public gearicon() 
    {
		t=1;
    }

    public virtual void Start()
    {
		this.GetComponent<Renderer>().enabled = false;
    }

    public virtual void Update ()
    {
		if(GameManager.Stage == 3 && WindEnergy.gear != this.targetGear && GameManager.windStrength == this.targetGear && !this.vindmoelle.broken)
		{
			if(this.t==1)
			{
				StartCoroutine(icon());
				this.t=0; 
			}
		}
		else
			this.GetComponent<Renderer>().enabled = false;
    }

    public virtual  IEnumerator icon ()
    {
		this.GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(1);
		this.GetComponent<Renderer>().enabled = false;
		yield return new WaitForSeconds(0.9f);
		this.t=1;
    }

    public virtual void Main()
    {
    }
		
}
