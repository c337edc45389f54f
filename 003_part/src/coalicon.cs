/*
 * Blinks this renderer while Level is 1, Stage is 3 and energy is below consumption. The icon
 * coroutine shows it for 1 s, hides it, waits 0.9 s and then re-arms t, so each blink cycle takes
 * about 1.9 s. t is 1 when a cycle may start and 0 while one is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class coalicon : MonoBehaviour
{
    int t;
    public coalicon() { t = 1; }
    void Start()
    {
        GetComponent<Renderer>().enabled = false;
    }

    void Update()
    {
        if (GameManager.Level == 1 && GameManager.Stage == 3)
        {
            if (GameManager.energy < GameManager.consumption)
            {
                if (t == 1)
                {
                    StartCoroutine(icon());
                    t = 0;
                }
            }
            else GetComponent<Renderer>().enabled = false;
        }
        else GetComponent<Renderer>().enabled = false;
    }

    public virtual IEnumerator icon()
    {
        GetComponent<Renderer>().enabled = true;
        yield return new WaitForSeconds(1);
        GetComponent<Renderer>().enabled = false;
        yield return new WaitForSeconds(0.9f);
        t = 1;
    }
}
