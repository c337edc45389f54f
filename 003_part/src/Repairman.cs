/*
 * Drives a repair boat. In stage 3, pressing S starts SailBoat unless a run is active. The boat
 * steers toward RepairTarg for 3 s. If the first mill is broken, it plays the repair sound for 5 s
 * and clears broken on all three mills; otherwise it waits 1 s. It then steers toward LeaveTarg
 * for 4 s and snaps back to its start pose. isRepairing blocks a new run until the whole sequence
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Repairman: MonoBehaviour
{
    public WindEnergy vindmoelle1;
    public WindEnergy vindmoelle2;
    public WindEnergy vindmoelle3;
    public Transform RepairTarg;
    public Transform LeaveTarg;
    public AudioSource repairSound;
    Vector3 StartPos;
    public Vector3 target;
    public bool needRepair = false;
    public bool isRepairing = false;
    public bool isSailing = true;
    public float speed;
    public float damping = 1.5f;


    void Start()
    {
        StartPos = transform.position;
    }

    void Update()
    {
        // Only the first mill's state decides whether a repair happens.
        needRepair = vindmoelle1.broken;
		
        if (GameManager.Stage == 3 && Input.GetKeyDown("s") && !isRepairing)
        {
            // Started by name so the StopCoroutine call by name below can stop it.
            StartCoroutine("SailBoat");
            isRepairing = true;
            GetComponent<AudioSource>().Play();
        }
		
		// Leaving stage 3 stops a running SailBoat, puts the boat back at its start and clears
		// isRepairing.
		if(GameManager.Stage != 3){
			StopCoroutine("SailBoat");
			repairSound.Stop();
			transform.position = StartPos;
			transform.localRotation = Quaternion.identity;
			isRepairing = false;
			GetComponent<AudioSource>().Stop();
		}

    }


    public virtual IEnumerator SailBoat()
    {

        isSailing = true;
        target = RepairTarg.position;



        float t = 0;
        while (t < 3f)
        {

            // Speed equals the distance to RepairTarg capped at 3, so the boat slows as it closes
            // in: 1.5 units away gives speed 1.5.
            speed = Mathf.Clamp(Vector3.Distance(transform.position, RepairTarg.position), 0, 3);
            Quaternion rotation = Quaternion.LookRotation(target - transform.position);
            // Turns gradually, by a fraction of Time.deltaTime times damping each frame, toward
            // the current target.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
            transform.Translate(Vector3.forward * Time.deltaTime * speed);
            t += Time.deltaTime;
            yield return null;
        }
        isSailing = false;

        if (needRepair)
        {
            repairSound.Play();
            yield return new WaitForSeconds(5);
            repairSound.Stop();
            vindmoelle1.broken = false;
            vindmoelle2.broken = false;
            vindmoelle3.broken = false;
        }
        else
        {
            yield return new WaitForSeconds(1);
        }

        isSailing = true;
        target = LeaveTarg.position;
        t = 0;
        while (t < 4f)
        {
            // Speed is still measured from RepairTarg, so the boat speeds up as it moves away,
            // capped at 3.
            speed = Mathf.Clamp(Vector3.Distance(transform.position, RepairTarg.position), 0, 3);
            Quaternion rotation = Quaternion.LookRotation(target - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
            transform.Translate(Vector3.forward * Time.deltaTime * speed);
            t += Time.deltaTime;
            yield return null;
        }
        isSailing = false;

        transform.position = StartPos;
        transform.localRotation = Quaternion.identity;

        isRepairing = false;
        GetComponent<AudioSource>().Stop();
    }
    /// <summary>
    /// Clears broken on all three mills, as the repair step of SailBoat does, when the first mill
    /// needs repair.
    /// </summary>
    public virtual void RepairMills()
    {
        if (needRepair)
        {
            vindmoelle1.broken = false;
            vindmoelle2.broken = false;
            vindmoelle3.broken = false;
        }
    }

}
