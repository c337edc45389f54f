/*
 * Scrolls the texture while in stage 3 with space held. The offset comes from total time, so the
 * belt jumps to the current offset when it resumes.
 */
using System;
using UnityEngine;

[Serializable]
public class conveyor_coal : MonoBehaviour
{
    public float scrollSpeed = 0.04f;

    void Update()
    {
        if (GameManager.Stage == 3 && CoalEnergy.turnKnob)
        {
            float offset = Time.time * scrollSpeed;
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, offset);
        }
    }
}
