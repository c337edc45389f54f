/*
 * Drives one wind turbine each frame from the gap between GameManager.windStrength and the shared
 * gear. Update runs input, CheckDiff, CheckBreak, UpdateVisuals and EnergyProduction in that
 * order, so visuals and energy use the diff and speed factor set earlier in the same frame. The
 * result is written to GameManager.EWind.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

[Serializable]
public class WindEnergy : MonoBehaviour
{
    /// <summary>
    /// Static, so one key press sets the gear of every turbine instance at once.
    /// </summary>
    [NonSerialized]
    public static int gear = 1;

    public Transform rotor;

    public Transform stripes;

    public Texture2D[] stripesTex;

    public AudioSource swoosh;

    private Color stripesColor = new Color(0.5f, 0.5f, 0.5f, 0f);

    private Color tCol = new Color(0.5f, 0.5f, 0.5f, 0f);

    private int diff;

    /// <summary>
    /// Starts at 10 so the first CheckDiff computes sf for any diff other than 10.
    /// </summary>
    private int lastDiff = 10;

    public float optimalSpeed = 300f;

    private float speed;

    private float sf;

    private float acc;

    public bool broken;

    private float shakeOff;

    private float shakeSize;

    private float shakeSpeed;

    private float shakeFaktor;

    private float shakeTarget;

    private float breakT;

    private float breakDelay = 3f;

    private Vector3 startRot;

    private float energy;

    private float energyBlendSpeed = 10f;

    public virtual void Start()
    {
        rotor.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range( 0, 120));
        acc = UnityEngine.Random.Range( 2f, 5f);
        shakeOff = UnityEngine.Random.value * 4f;
        shakeSize = UnityEngine.Random.Range(3f, 5f);
        shakeSpeed = UnityEngine.Random.Range(40f, 60f);
        startRot = transform.eulerAngles;
    }

    public virtual void Update()
    {
        input();
        CheckDiff();
        CheckBreak();
        UpdateVisuals();
        EnergyProduction();
    }

    public virtual void UpdateVisuals()
    {
        if (diff >= 0 && diff < stripesTex.Length)
            stripes.GetComponent<Renderer>().material.mainTexture = stripesTex[diff];
        tCol = diff == 2 ? new Color(0.5f, 0f, 0f) : new Color(0.5f, 0.5f, 0.5f, 0.5f);
        // The stripes show (alpha 0.5) only when the wind is not weaker than the gear, there is
        // wind and a gear is engaged; this replaces the alpha chosen just above.
        tCol.a = diff >= 0 && GameManager.windStrength != 0 && gear != 0 ? 0.5f : 0f;
        if (broken) tCol.a = 0f;
        speed = Mathf.Lerp(speed, sf * optimalSpeed, Time.deltaTime * acc);
        rotor.Rotate(Vector3.forward * Time.deltaTime * speed);
        stripesColor = Color.Lerp(stripesColor, tCol, Time.deltaTime * 3f);
        stripes.GetComponent<Renderer>().material.SetColor("_TintColor", stripesColor);
        // A sine wobble in degrees around the start rotation; its size is shakeFaktor times
        // shakeSize, so it fades as shakeFaktor eases toward shakeTarget.
        var z = Mathf.Sin( (Time.time + shakeOff) * this.shakeSpeed)*(shakeFaktor*shakeSize);
        this.transform.eulerAngles = this.startRot + new Vector3(0f, 0f, z);
    }

    public virtual void CheckDiff()
    {
        if (broken) return;
        diff = GameManager.windStrength - gear;
        if (diff == lastDiff) return;
        // Diff 1 gives 2.2, diff 0 gives 1.2 and diff -1 gives 0.2; no gear, no wind or diff -2
        // leave a crawl of 0.01.
        sf = Mathf.Max(0, diff + 1) + 0.2f;
        if (gear == 0) sf = 0.01f;
        if (GameManager.windStrength == 0) sf = 0.01f;
        if (diff == -2) sf = 0.01f;
        lastDiff = diff;
    }

    public virtual void CheckBreak()
    {
        // Diff 2 gives 1, diff 1 gives 0.3, and diff 0 or less gives 0.
        shakeTarget = Mathf.Max(1, diff) - 1;
        if (diff == 1) shakeTarget = 0.3f;
        if (gear == 0 || GameManager.windStrength == 0 || broken) shakeTarget = 0;
        shakeFaktor = Mathf.Lerp(shakeFaktor, shakeTarget, Time.deltaTime * 4f);

        // The timer runs only while the target is exactly 1; after breakDelay seconds the turbine
        // breaks, starts the repair icon coroutine and stops the rotor.
        if (shakeTarget == 1)
        {
            if (!swoosh.isPlaying) swoosh.Play();
            breakT += Time.deltaTime;
            if ( breakT >= breakDelay)
            {
                bd brokenIcon = (bd)Object.FindObjectOfType(typeof(bd));
                StartCoroutine(brokenIcon.repairIcon());
                this.GetComponent<AudioSource>().Play();
                broken = true;
                breakT = 0;
                sf = 0;
                speed = 0;
            }
        }
        else
        {
            swoosh.Stop();
            breakT = 0;
        }
    }

    public virtual void EnergyProduction()
    {
        if (gear == 0 || GameManager.windStrength == 0)
        {
            energy = Mathf.Lerp( energy, 0f, Time.deltaTime * energyBlendSpeed);
        }
        else
        {
            // Diff 0 gives 1, diff ±1 gives 0.5 and diff ±2 gives 0.
            var basic = (2 - Mathf.Abs(diff)) * 0.5f;
            energy = Mathf.Lerp(energy, basic, Time.deltaTime * energyBlendSpeed);
        }
        GameManager.EWind = energy;
    }

    public virtual void input()
    {
        if (GameManager.Stage == 3)
        {
            // If several keys are held, the last check wins, so q overrides a, w and s.
            if (Input.GetKey("s")) gear = 0;
            if (Input.GetKey("w")) gear = 1;
            if (Input.GetKey("a")) gear = 2;
            if (Input.GetKey("q")) gear = 3;
        }
    }
}
