/*
 * Moves a figure between home and a rally point based on the energy surplus. dFactor is
 * consumption minus energy. At home, a surplus above 0.5 sends it to the rally point; at the rally
 * point, a surplus below 0.4 sends it home. The 0.1 gap keeps it from flipping every frame near
 * one threshold. After it arrives and snaps onto the rally point, AngryJump waits 2 s and then
 * bobs until it walks again; Angryjumping stops a second jump coroutine from starting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class Dongman : MonoBehaviour
{
    public Transform hjem;
    public Transform rallyPoint;
    public float walkSpeed = 1.0f;
    public Transform icon;
    public bool satisfied = true;
    float satisfaction;
    public float satisfactionLimit;
    public static float dFactor;
    public float unSync;
    public int lastFrame;
    float iconScaleOff;
    bool atHome = true;
    bool atRally = false;
    public bool Angryjumping = false;
    int protesting;
    bool walking = false;
    Vector3 target;
    Vector3 dir;
    float y0;

    void Start()
    {
        iconScaleOff = UnityEngine.Random.Range(0, Mathf.PI * 2);
        transform.position = hjem.position;
        y0 = transform.position.y;
        icon.position = rallyPoint.position;
        if (icon) icon.GetComponent<Renderer>().enabled = false;

    }

    void Update()
    {
        dFactor = GameManager.consumption - GameManager.energy;
        if (atHome && dFactor < -0.5f) GoAngry();
        // With dFactor -0.45 it stays put in either place, since neither threshold is crossed.
        if (atRally && !atHome && dFactor > -0.4f) GoDong();

        if (walking)
        {

            transform.Translate(Vector3.forward * Time.deltaTime * walkSpeed);

            // Heights are zeroed so the vertical walk bob does not keep the distance above the
            // arrival threshold.
            Vector3 pos0 = transform.position; pos0.y = 0;
            Vector3 pos1 = target; pos1.y = 0;

            float distance = Vector3.Distance(pos0, pos1);
            if (distance < 0.05f)
            {
                walking = false;

                if (protesting == 1)
                {
                    icon.GetComponent<Renderer>().enabled = true;
                    transform.rotation = Quaternion.LookRotation(Vector3.forward);
                }
                transform.position = target;
            }
        }

        if (!icon) return;
        // Scale pulses between 0.6 and 1.1 after the next line.
        float scale = (Mathf.Sin(Time.time * 10 + iconScaleOff) + 1) * 0.5f;
        scale = scale * 0.5f + 0.6f;
        icon.position = transform.position + Vector3.up * 0.6f;
        icon.localScale = Vector3.one * scale;

        // Exact equality holds because arrival snaps the position to target, which is the rally
        // point.
        if (transform.position == rallyPoint.position && !Angryjumping) StartCoroutine(AngryJump());

    }


    public virtual IEnumerator AngryJump()
    {
        Angryjumping = true;
        // The 2 s wait means a figure that leaves again quickly may never bob.
        yield return new WaitForSeconds(2);
        while (!walking)
        {

            // Bob up to 1/12 above or below the starting height.
            float Offset = Mathf.Sin(Time.time * 28);
            transform.position = new Vector3(transform.position.x,
                                                           y0 + Offset / 12,
                                                           transform.position.z);
            yield return null;
        }
        Angryjumping = false;

    }

    public virtual void GoDong()
    {
        icon.GetComponent<Renderer>().enabled = false;
        target = hjem.position;
        dir = (hjem.position - transform.position).normalized;
        transform.rotation = Quaternion.LookRotation(dir);

        GetComponent<Renderer>().enabled = true;

        if (!walking) lastFrame = 0;
        else lastFrame = 1;

        walking = true;
        protesting = 0;
        atHome = true;
        atRally = false;


        if (walking && lastFrame == 0) StartCoroutine(WalkAnim());

    }

    public virtual void GoAngry()
    {
        icon.GetComponent<Renderer>().enabled = false;
        target = rallyPoint.position;
        dir = (rallyPoint.position - transform.position).normalized;
        transform.rotation = Quaternion.LookRotation(dir);

        if (!walking) lastFrame = 0;
        else lastFrame = 1;

        walking = true;
        protesting = 1;
        atHome = false;
        atRally = true;


        if (walking && lastFrame == 0) StartCoroutine(WalkAnim());
    }


    public virtual IEnumerator WalkAnim()
    {
        while (walking)
        {
            // sin(t / 0.1) is sin(10t); scaled by deltaTime it moves the figure up and down at up
            // to 1 unit per second.
            float Offset = Mathf.Sin(Time.time / 0.1f);

            transform.position = transform.position + Vector3.up * Offset * Time.deltaTime;

            yield return null;
        }
    }

}
