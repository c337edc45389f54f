/*
 * Scrolls the texture vertically in the negative direction at scrollSpeed per second, so the belt
 * appears to move.
 */
using System;
using UnityEngine;

[Serializable]
public class conveyor_bio : MonoBehaviour
{
    public float scrollSpeed = 0.04f;
    
    void  Update ()
    {
		float offset = Time.time * scrollSpeed;
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, -offset);

    }
}
