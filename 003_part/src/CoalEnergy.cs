/*
 * Runs the coal conveyor in stage 3. While space is held, AddCoal moves pile objects along the
 * belt from this transform to target and drops a physics lump as each pile wraps. It also emits
 * particles and raises coalAmount. EnergyProduction runs every stage-3 frame: it publishes
 * coalAmount as GameManager.ECoal, sets the fire intensity and then decays the amount. The static
 * turnKnob tells the knob and belt scripts whether space is held.
 */
using System;
using UnityEngine;

[Serializable]
public class CoalEnergy : MonoBehaviour
{
    // konveyor belt anim
    public Transform target;
    public Transform coalPrefab;
    public Transform coalPhysicsPrefab;
    public ParticleEmitter coalParticles;
    public int pileCount = 5;
    public float emitDelay = 0.03f;
    public float emitRandom = 0.01f;
    public FireAnimator fire;

    /// <summary>
    /// Belt cycles per second; at 0.25, holding space for 4 s moves each pile the full belt length.
    /// </summary>
    float speed = 0.25f;
    float t = 0.0f;
    float width = 0.6f;
    Transform[] piles;
    /// <summary>
    /// Each pile's previous belt fraction, used to detect when it wraps.
    /// </summary>
    float[] lastPos;
    public static bool turnKnob = false;
    public static float InitTime = 0;


    float coalAmount;
    float nextEmitTime;
    bool emit = false;

    float energy = 0;

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (GameManager.Stage == 3)
        {
            // InitTime only climbs to about 0.4; the loop sound is held back until it passes 0.3.
            if (InitTime < 0.4f) InitTime += Time.deltaTime;


            if (Input.GetKey("space"))
            {
                if (!GetComponent<AudioSource>().isPlaying && InitTime > 0.3f) GetComponent<AudioSource>().Play();
                AddCoal();
                turnKnob = true;
            }
            else
            {
                turnKnob = false;
                GetComponent<AudioSource>().Stop();
            }
            EnergyProduction();
        }
        else GetComponent<AudioSource>().Stop();
    }

    public virtual void Init()
    {
        piles = new Transform[pileCount];
        lastPos = new float[pileCount];
        for (int i = 0; i < pileCount; i++)
        {
            // With pileCount 5 the piles start at fractions 0, 0.2, 0.4, 0.6 and 0.8 and scale
            // from 0.1 up to 0.82.
            float frac = i / (pileCount * 1.0f);
            Transform pile = (Transform)Instantiate(coalPrefab,
                Vector3.Lerp(transform.position, target.position, frac),
                transform.rotation);
            pile.localScale = Vector3.one * (frac * 0.9f + 0.1f);
            piles[i] = pile;
            lastPos[i] = frac;
        }

    }

    public virtual void AddCoal()
    {
        t += Time.deltaTime * speed;
        t = Mathf.Repeat(t, 1.0f);

        for (int i = 0; i < piles.Length; i++)
        {
            float frac = i / (pileCount * 1.0f);
            float repeatedPos = Mathf.Repeat(t + frac, 1.0f);
            // A jump above 0.9 means this pile wrapped from the end back to the start, e.g. 0.98
            // to 0.01, so a lump falls off at target.
            if (Mathf.Abs(lastPos[i] - repeatedPos) > 0.9f)
            {
                Instantiate(coalPhysicsPrefab,
                    target.position,
                    transform.rotation);
            }
            piles[i].position = Vector3.Lerp(transform.position, target.position, repeatedPos);
            piles[i].localScale = Vector3.one * (repeatedPos * 0.9f + 0.1f);
            lastPos[i] = repeatedPos;
        }

        float randomSpeed = UnityEngine.Random.Range(0.05f, 0.15f);
        Vector3 right = transform.TransformDirection(Vector3.right);

        // Unscaled time keeps the emit rate independent of time scale; the gap is emitDelay plus
        // or minus emitRandom, 0.02 to 0.04 s by default.
        if (Time.unscaledTime > nextEmitTime)
        {
            // Particles spread up to 0.4 either side along the belt's right axis, 1 to 3 at a
            // time, since the int overload excludes 4.
            coalParticles.Emit(target.position + right * UnityEngine.Random.Range(-1.0f, 1.0f) * 0.4f,
                transform.TransformDirection(Vector3.forward) * 0.5f, randomSpeed,
                UnityEngine.Random.Range(1, 4), Color.white);
            nextEmitTime = Time.unscaledTime + emitDelay + UnityEngine.Random.Range(-emitRandom, emitRandom);
        }
        emit = !emit;
        // Holding space adds 0.25 per second while EnergyProduction removes 0.05, a net 0.2, so a
        // full load takes 5 s. After release it drains from 1 to 0 in 20 s.
        coalAmount += Time.deltaTime * 0.25f;
        coalAmount = Mathf.Clamp01(coalAmount);
    }



    public virtual void EnergyProduction()
    {
        // Energy is read before this frame's decay.
        energy = coalAmount;
        GameManager.ECoal = energy;
        coalAmount -= Time.deltaTime * 0.05f;
        coalAmount = Mathf.Clamp01(coalAmount);
        fire.SetIntensity(energy);
    }

    public virtual void ResetAll()
    {
        coalAmount = 0;
        energy = 0;
        GameManager.ECoal = 0;
        fire.SetIntensity(0);
    }

    /// <summary>
    /// Draws the belt as a box 0.6 wide between this transform and target in the editor.
    /// </summary>
    public virtual void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "whiteCircle.psd");
        // draw box outline
        float halfWidth = width * 0.5f;


        Gizmos.color = Color.white;
        Gizmos.DrawLine(transform.position, target.position);
        Vector3 right = transform.TransformDirection(Vector3.right);
        Gizmos.DrawLine(transform.position + right * halfWidth, target.position + right * halfWidth);
        Gizmos.DrawLine(transform.position - right * halfWidth, target.position - right * halfWidth);
        Gizmos.DrawLine(transform.position - right * halfWidth, transform.position + right * halfWidth);
        Gizmos.DrawLine(target.position - right * halfWidth, target.position + right * halfWidth);
    }
}
