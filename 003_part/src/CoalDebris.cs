/*
 * Destroys its game object one second after it starts, so each spawned piece is short-lived.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CoalDebris : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(Kill());
    }

    public virtual IEnumerator Kill()
    {
        yield return new WaitForSeconds(1);
        Destroy(gameObject);

    }
}
