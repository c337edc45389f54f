/*
 * Runs one townsperson who walks between home, work and a rally point, and who protests when
 * energy falls short. Each frame Update moves a walking citizen forward until it passes its
 * target, then calls Satisfy. Satisfy turns the energy balance into a timer that switches the
 * citizen between GoProtest and GoHome. GoHome, GoToWork and GoProtest set the target, facing and
 * flags, and start the walk bob. Two renderers take turns: the normal model while calm and
 * angryOne while protesting, with angryOne kept on the same pose. The static NoOfProtest is shared
 * by all citizens, changes through CountProtestors when protesting changes, and sets how often
 * AngryJump yells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class Citizen : MonoBehaviour
{
    public Transform hjem;
    public Transform arbejde;
    public Transform rallyPoint;
    public Transform angryOne;
    public GameObject ActivityHome;
    public GameObject ActivityWork;
	public float walkSpeed = 1.0f;
	public Transform icon;
	public float frequency;
	public bool satisfied = true;
	/// <summary>
	/// Grows toward 1 in AngryJump; passing 1 plays a yell and resets it.
	/// </summary>
	float yellTime = 0;
	/// <summary>
	/// Timer that reaches 1 once an energy condition has held long enough; Satisfy zeroes it
	/// whenever the condition breaks.
	/// </summary>
	float satisfaction;
	public float satisfactionLimit;
    /// <summary>
    /// Energy minus consumption, recomputed by every citizen each frame in Satisfy.
    /// </summary>
    public static float eFactor;
    public float unSync;
    public int lastFrame;
	float iconScaleOff;
	bool atHome = true;
    bool atWork = false;
	/// <summary>
	/// 1 while heading to or standing at the rally point, 0 otherwise.
	/// </summary>
	public int protesting;
    public static int NoOfProtest;
    bool walking = false;
    Vector3 target;
    Vector3 dir;
    float y0;
	void Start()
	{
        // Random phase so the icons of different citizens pulse out of step.
        iconScaleOff = UnityEngine.Random.Range(0, Mathf.PI * 2);
        GetComponent<Renderer>().enabled = false;
        angryOne.GetComponent<Renderer>().enabled = false;
		transform.position = hjem.position;
		icon.position = rallyPoint.position;
		// The int overload excludes the upper bound, so this is an integer from -10 to 9, used as
		// a bob phase offset.
		unSync = UnityEngine.Random.Range(-10, 10);
		if(icon) icon.GetComponent<Renderer>().enabled = false;
		// Baseline height for the walking and angry bob.
		y0 = transform.position.y;

	}

	void Update()
	{

		if(walking)
		{
            if (protesting == 0)
            {
                angryOne.GetComponent<Renderer>().enabled = false;
                GetComponent<Renderer>().enabled = true;
            }

            transform.Translate(Vector3.forward * Time.deltaTime * walkSpeed);
            angryOne.position = transform.position;
            angryOne.rotation = transform.rotation;
			
			// The dot is negative while the target is ahead and positive once it has been passed.
			// Example: facing +z with the target at z = 5, at z = 4.9 the dot is -1; at z = 5.02
			// it is +1 and the walk ends.
			float dot = Vector3.Dot((transform.position - target).normalized, transform.TransformDirection(Vector3.forward));
			if(dot > 0)
			{
				walking = false;

				if(protesting == 1){
					// GoProtest hides the icon, so only the first arrival frame starts AngryJump.
					if(!icon.GetComponent<Renderer>().enabled)StartCoroutine(AngryJump());
					icon.GetComponent<Renderer>().enabled = true;
					transform.rotation = Quaternion.LookRotation(Vector3.forward);
                    angryOne.rotation = transform.rotation;
				}else GetComponent<Renderer>().enabled = false;

				// Snap onto the target to remove the overshoot of the last step.
				transform.position = target;
			}
		}
        // Satisfy may call GoProtest or clear protesting, so the old value detects a change and
        // keeps NoOfProtest in step.
        int oldProtesting = protesting;
		Satisfy();
        if(oldProtesting != protesting) CountProtestors();
		

		if(!icon) return;
		// The sine maps to 0..1.5, then to 0.6..1.35 after the next line.
		float scale = (Mathf.Sin(Time.time * 10 + iconScaleOff) + 1) * 0.75f;
		scale = scale * 0.5f + 0.6f;
		icon.position = transform.position + Vector3.up * 0.6f;
		icon.localScale = Vector3.one * scale;

		
        if(GameManager.consumption <= 0.3f || GameManager.Stage != 3) return;
        Activity();
	}

	/// <summary>
	/// Turns on the home or work activity object while the citizen stands still at that place.
	/// </summary>
	public virtual void Activity()
	{
        if (atHome && !walking)
        {
            ActivityHome.SetActiveRecursively(true);
            new WaitForSeconds(1);
        }
        if (atWork && !walking)
        {
            ActivityWork.SetActiveRecursively(true);
            new WaitForSeconds(1);
        }
        
	}
    public virtual void ResetGameCharacters()
    {
        transform.position = hjem.position;
        GetComponent<Renderer>().enabled = false;
        angryOne.GetComponent<Renderer>().enabled = false;
        atHome = true;
        atWork = false;
        walking = false;
        unSync = UnityEngine.Random.Range(-10, 10);
        if (icon) icon.GetComponent<Renderer>().enabled = false;
        icon.GetComponent<Renderer>().enabled = false;
        bool wasProtesting = protesting != 0;
        protesting = 0;
        satisfaction = 0;
        // During stage 3 only a citizen that was protesting takes one from NoOfProtest. Outside
        // stage 3 this sets the count to zero.
        if (wasProtesting || GameManager.Stage != 3) CountProtestors();
    }
	
    public virtual IEnumerator AngryJump()
	{
        GetComponent<AudioSource>().Play();
        // The yell period shrinks as more citizens protest: with NoOfProtest 1 it is 2 plus 0.1..1
        // seconds, with 3 it is 1 plus 0.1..1.
        frequency = (5 - NoOfProtest) / 2f + UnityEngine.Random.Range(0.1f, 1f);

        while (protesting == 1)
        {
           
            // Bob angryOne up to 1/12 above or below y0; unSync keeps citizens out of phase.
            float Offset = Mathf.Sin(Time.time * 28 + unSync);
            angryOne.position = new Vector3(angryOne.position.x,
                                                           y0 + Offset / 12,
                                                           angryOne.position.z);

			if(yellTime > 1){
			frequency = (5 - NoOfProtest) / 2f + UnityEngine.Random.Range(0.1f, 1f);
			GetComponent<AudioSource>().Play();
                yellTime = 0;

			}
			// yellTime gains 1 per frequency seconds, so a yell repeats about every frequency
			// seconds.
			yellTime += Time.deltaTime / frequency;

            yield return null;
        }
		yellTime = 0;

	}

    public virtual IEnumerator WalkAnim()
    {
        while (walking)
        {
            float Offset = Mathf.Sin(Time.time * 10 + unSync);

            transform.position = new Vector3(transform.position.x,
                                                           y0 + Offset / 15,
                                                           transform.position.z);

            yield return null;
        }
    }

    public virtual void GoHome()
    {
        // Returns early if the citizen is already going home or is protesting; Satisfy clears
        // protesting first, so its own call goes through.
        if (atHome || protesting == 1) return;   
		icon.GetComponent<Renderer>().enabled = false;
		target = hjem.position;
        dir = (hjem.position - transform.position).normalized;
          transform.rotation = Quaternion.LookRotation(dir);
        
          GetComponent<Renderer>().enabled = true;
        
        // lastFrame records whether a walk was already running, so WalkAnim starts only for a
        // fresh walk and never runs twice.
        if (!walking) lastFrame = 0;
        else lastFrame = 1;

		walking = true;
        protesting = 0;
        atHome = true;
        atWork = false;

        
        if (walking && lastFrame == 0) StartCoroutine(WalkAnim());

        
	}

	public virtual void GoProtest()
	{
        // A call while already protesting only hides the normal model.
        if(protesting == 1)
            GetComponent<Renderer>().enabled = false;
        else{

		    icon.GetComponent<Renderer>().enabled = false;
		    target = rallyPoint.position;
            dir = (rallyPoint.position - transform.position).normalized;
            transform.rotation = Quaternion.LookRotation(dir);

		    if (!walking) lastFrame = 0;
		    else lastFrame = 1;


            walking = true;
            protesting = 1;
            atHome = false;
            atWork = false;

            angryOne.GetComponent<Renderer>().enabled = true;
            GetComponent<Renderer>().enabled = false;
            
            if (walking && lastFrame == 0) StartCoroutine(WalkAnim());
        }
	}
    public virtual void CountProtestors()
    {

        // In stage 3 the count rises when this citizen starts protesting and falls when it stops;
        // any other stage zeroes it.
        if (GameManager.Stage == 3) NoOfProtest += protesting != 0 ? 1 : -1;
        else NoOfProtest = 0;
    }
	
	public virtual void GoToWork()
	{
        if (atWork || protesting == 1) return;
		icon.GetComponent<Renderer>().enabled = false;
		target = arbejde.position;
        dir = (arbejde.position - transform.position).normalized;
        transform.rotation = Quaternion.LookRotation(dir);

        GetComponent<Renderer>().enabled = true;

        if (!walking) lastFrame = 0;
        else lastFrame = 1;

        walking = true;
        protesting = 0;
        atHome = false;
        atWork = true;

        if (walking && lastFrame == 0) StartCoroutine(WalkAnim());

	}
	
	public virtual void Satisfy()
	{
        eFactor = GameManager.energy - GameManager.consumption;
		
		if(satisfied){
            // While satisfied, a shortfall beyond satisfactionLimit must last 2 seconds unbroken
            // (half rate) to start a protest. Example: limit 0.2, energy 0.5 and consumption 0.8
            // give eFactor -0.3, so after 2 s the citizen protests; one frame within the limit
            // restarts the wait.
            if (eFactor < -satisfactionLimit) satisfaction += Time.deltaTime / 2.0f;
            else satisfaction = 0;

            if (satisfaction >= 1)
            {
				satisfied = false;
                satisfaction = 0;
                GoProtest();
            }
		}else{
				
            	// While protesting, the balance must stay within the limit for 1 second unbroken
            	// before the citizen calms down.
            	if(eFactor > -satisfactionLimit)
					satisfaction += Time.deltaTime;
				else satisfaction = 0;
			
				if(satisfaction >= 1){
					satisfied = true;
                    // Cleared before GoHome, whose guard returns early while protesting is 1.
                    protesting = 0;
                    satisfaction = 0;
					GoHome();
				}
			
			}
		
	}

}
