/*
 * Blinks the renderer during level 1, stage 3 while GameManager.EBio is below 0.1, and hides it
 * otherwise.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class bioIcon
        : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Is 1 when a blink may start. Update sets it to 0 when it starts icon, and icon sets it back
    /// to 1 after a 1-second show and a 0.9-second pause, so blinks never overlap.
    /// </summary>
    private int t;


    public bioIcon()
    {
		t = 1;
    }


    public virtual void Start()
    {
		this.GetComponent<Renderer>().enabled = false;
    }



    public virtual void Update ()
    {
		if(GameManager.Level == 1 && GameManager.Stage == 3 && !(GameManager.EBio >= 0.1f))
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
