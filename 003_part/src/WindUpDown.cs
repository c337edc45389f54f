/*
 * Plays this object's AudioSource when GameManager.windStrength rises above the value seen last
 * frame, unless it is already playing; a drop only updates the stored value.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

[Serializable]
public class WindUpDown : MonoBehaviour
{
    public int tmpWind;

    public virtual void Start()
    {
        tmpWind = GameManager.windStrength;
    }

    public virtual void Update()
    {
        if (tmpWind < GameManager.windStrength)
        {
            tmpWind = GameManager.windStrength;
            WindUp();
        }
        if (tmpWind != GameManager.windStrength) tmpWind = GameManager.windStrength;
    }

    public virtual void WindUp()
    {
        if (!this.GetComponent<AudioSource>().isPlaying)
            this.GetComponent<AudioSource>().Play();
    }
}
