/*
 * Spins this object about its local x axis at knobSpeed degrees per second.
 */
using System;
using UnityEngine;
[Serializable]
public class ConveyorKnob_bio : MonoBehaviour
{
    // knobs
    public int knobSpeed = -15;

    void Update()
    {
        transform.Rotate(Vector3.right * Time.deltaTime * knobSpeed);
    }

}
