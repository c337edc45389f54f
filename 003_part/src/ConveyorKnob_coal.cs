/*
 * Spins this object about its local x axis only while CoalEnergy reports space held.
 */
using System;
using UnityEngine;

[Serializable]
public class ConveyorKnob_coal : MonoBehaviour
{
    // knobs
    public int knobSpeed = 200;

    void Update()
    {
        if (CoalEnergy.turnKnob)
            transform.Rotate(Vector3.right * Time.deltaTime * knobSpeed);
    }

}
