/*
 * Simulates a biomass burner. A unit passed to StartBurn slides from its start position toward
 * endPos while burnPct rises from 0 to 1 over unitDuration seconds, and units that arrive
 * meanwhile wait in a first-in, first-out queue. While a unit burns, EnergyProduction turns
 * burnPct into an output that ramps up, holds at 1 and ramps down, and sends it to
 * GameManager.EBio and the fire. Spawn runs a separate delayed truck delivery that drops a new
 * biomass prefab at a point. Init runs from Awake and must come before Update, StartBurn or
 * ResetAll, since it fills spawnPoints, burnRate and p1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BioEnergy
        : UnityEngine.MonoBehaviour
{
    public float burnPct;
    public float addLimit = 0.85f;
    public float unitDuration = 20.0f;
    
    public UnityEngine.Transform truck;
    public UnityEngine.Transform truckBioMass;
    private Vector3 truckBioPos0;
    public UnityEngine.AudioClip truckSound1;
    public UnityEngine.AudioClip truckSound2;
    public UnityEngine.AudioClip truckPfff;

    
    private float burnRate;
    
    public UnityEngine.Transform biomassPrefab;
    
    public UnityEngine.Transform unit;
    public UnityEngine.Transform endPos;
    public FireAnimator fire;
    
    private UnityEngine.Vector3 p0;
    private UnityEngine.Vector3 p1;
    
    /// <summary>
    /// Holds units that arrive while another is burning; EndBurn takes them from the front, so they
    /// burn in arrival order.
    /// </summary>
    private UnityScript.Lang.Array unitQueue = new UnityScript.Lang.Array();
    
    public UnityEngine.Transform spawnRoot;
    private UnityEngine.Vector3[] spawnPoints;
    
    public bool autoSpawn = true;
    
    /// <summary>
    /// Set while a delivery drives the truck; later DelayedSpawn runs wait on it, so only one
    /// delivery uses the single truck at a time.
    /// </summary>
    private bool truckActive;
    
    private float energy;
    /// <summary>
    /// Fractions of the burn spent ramping energy up (the first 45%) and down (the last 25%).
    /// </summary>
    private float eLimitStart = 0.45f;
    private float eLimitEnd = 0.25f;

    public virtual void Awake()
    {
		this.Init();
    }

    public virtual void Update() 
    {
		for(int i = 0; i < this.spawnPoints.Length; i++)
			Support.DrawCross(this.spawnPoints[i], 0.5f, UnityEngine.Color.green);
    }
    
    public virtual void PlaceTruck(UnityEngine.Vector3 bioMassPos) 
    {
		// Places the truck 1.25 units ahead of the biomass along this object's forward axis.
		this.truck.position = bioMassPos + this.transform.TransformDirection(UnityEngine.Vector3.forward)*1.25f;
    }
    
    public virtual  IEnumerator Burn ()
    {
		this.burnPct = 0;
		while(this.burnPct < 1.0f)
		{
			// With unitDuration 20, burnRate is 0.05, so burnPct reaches 1 after about 20 seconds.
			this.burnPct += UnityEngine.Time.deltaTime * this.burnRate;
			this.UpdateBurn();
			yield return null;
		}
		this.EndBurn();
    }
    
    public virtual void StartBurn(UnityEngine.Transform _unit) 
    {
		// If a unit is already on the burner, the new one is queued instead of starting a second
		// Burn coroutine.
		if(this.unit != null)
		{
			this.unitQueue.Add(_unit);
			return ;
		}
		this.unit = _unit;
		this.p0 = this.unit.position;
		// Only the end point's height is replaced with the unit's, so the unit slides to endPos's
		// x and z while keeping its height.
		this.p1.y = this.p0.y;
		StartCoroutine("Burn");
    }
    
    public virtual void UpdateBurn() 
    {
		if(this.unit)
			this.unit.position = UnityEngine.Vector3.Lerp(this.p0, this.p1, this.burnPct);
		this.EnergyProduction();
    }
    
    public virtual void EndBurn() 
    {
		if(this.unit)
		{
			UnityEngine.Object.Destroy(this.unit.gameObject);
			this.unit = null;
		}
		this.burnPct = 0;
		// unit is already null at this point, so the shifted unit starts burning at once.
		if(this.unitQueue.length > 0)
		{
			var  _unit = this.unitQueue.Shift() as UnityEngine.Transform;
			if(_unit)
				this.StartBurn(_unit);
		}
    }
    
    public virtual void Spawn(UnityEngine.Vector3 _p) 
    {
		StartCoroutine("DelayedSpawn", _p);
    }
    
    public virtual  IEnumerator DelayedSpawn(UnityEngine.Vector3 _p)
    {
		// A delivery waits 32.5 seconds, then the arrival sound plays 1.5 seconds before the truck
		// appears.
		yield return new WaitForSeconds(32.5f);
		
		
		this.GetComponent<AudioSource>().clip = this.truckSound1;
		this.GetComponent<AudioSource>().Play();
		
		yield return new WaitForSeconds(1.5f);
		
		while(this.truckActive)
			yield return null;
		this.truckActive = true;
		this.PlaceTruck(_p);
		
		this.truck.GetComponent<Animation>().Play("Take 001");
		while(this.truck.GetComponent<Animation>().isPlaying)
			yield return null;
		
		this.GetComponent<AudioSource>().clip = this.truckPfff;
		this.GetComponent<AudioSource>().Play();
		
		float  tid = 0;
		while(tid < 1.0f)
		{
			this.truckBioMass.localPosition = UnityEngine.Vector3.Lerp(this.truckBioPos0, this.truckBioPos0 + UnityEngine.Vector3.forward*0.5f, tid);
			// tid grows by twice deltaTime, so the load slides 0.5 units forward in about half a
			// second.
			tid += UnityEngine.Time.deltaTime*2; 
			yield return null;
		}
		this.truckBioMass.gameObject.active = false;

		UnityEngine.Object.Instantiate(this.biomassPrefab, _p, this.transform.rotation);
		
		this.GetComponent<AudioSource>().clip = this.truckSound2;
		this.GetComponent<AudioSource>().Play();	
		
		this.truck.GetComponent<Animation>().Play("Take 001");
		// Playing the clip backward from its end shows the truck leaving; the loop waits until the
		// clip time drops to 0.
		this.truck.GetComponent<Animation>()["Take 001"].time = this.truck.GetComponent<Animation>().clip.length;
		this.truck.GetComponent<Animation>()["Take 001"].speed = - 1.0f;
		while(this.truck.GetComponent<Animation>()["Take 001"].time > 0)
			yield return null;
		this.truck.GetComponent<Animation>().Stop();
		// Restores forward speed so the next delivery plays the clip normally.
		this.truck.GetComponent<Animation>()["Take 001"].speed = 1.0f;	
		this.truckBioMass.gameObject.active = true;
		this.truckBioMass.localPosition = this.truckBioPos0;
		this.truckActive = false;
    }
    
    public virtual void EnergyProduction() 
    {
		// Example: burnPct 0.2 gives 0.2/0.45, about 0.44; 0.6 gives 1; 0.9 is above 0.75, so it
		// gives (1 - 0.9)/0.25 = 0.4.
		if(this.burnPct < this.eLimitStart)
			this.energy = this.burnPct/this.eLimitStart;
		else if(this.burnPct > 1 - this.eLimitEnd)
			this.energy = (1.0f - this.burnPct)/this.eLimitEnd;
		else
			this.energy = 1.0f;
		GameManager.EBio = this.energy;
		this.fire.SetIntensity(this.energy);
    }
    
    public virtual void Init() 
    {
		this.burnRate = 1.0f/this.unitDuration;
		this.p1 = this.endPos.position;
		
		this.spawnPoints = new UnityEngine.Vector3[this.spawnRoot.childCount];
		int    i = 0 ;
		// Iterating a Transform visits its direct children, one spawn point per child.
		foreach (UnityEngine.Transform trans in this.spawnRoot) 
		{
			this.spawnPoints[i] = trans.position;
			i++ ;
		}
		this.truckBioPos0 = this.truckBioMass.localPosition;
    }
    
    /// <summary>
    /// Stops both coroutines and waits a frame. It then clears the burner state, destroys the
    /// parent of every object tagged BioMass, and places fresh biomass at every spawn point.
    /// </summary>
    public virtual  IEnumerator ResetAll ()
    {
		this.StopCoroutine("DelayedSpawn");
		this.StopCoroutine("Burn");
		
		yield return null;
		
		this.energy = 0;
		this.burnPct = 0;
		GameManager.EBio = 0;
		this.unitQueue = new UnityScript.Lang.Array();
		this.fire.SetIntensity(0);
		var  biomasses = UnityEngine.GameObject.FindGameObjectsWithTag("BioMass");
		foreach (UnityEngine.GameObject biomass in biomasses)
		{
			UnityEngine.Object.Destroy(biomass.transform.parent.gameObject);
		}
		
		for(int i = 0; i < this.spawnPoints.Length; i++)
			UnityEngine.Object.Instantiate(this.biomassPrefab, this.spawnPoints[i], this.transform.rotation);
		
		// Moves the truck far out of view.
		this.truck.position = new UnityEngine.Vector3(1000, 10000, 1000);
		this.truck.GetComponent<Animation>()["Take 001"].speed = 1.0f;
		this.truck.GetComponent<Animation>()["Take 001"].time = 0;
		
		yield return null;
		
		this.truck.GetComponent<Animation>().Stop();
		this.truck.GetComponent<Animation>().Rewind("Take 001");
		this.truckBioMass.gameObject.active = true;
		this.truckBioMass.localPosition = this.truckBioPos0;
		this.truckActive = false;
    }
    
    /// <summary>
    /// Returns the largest distance between any two distinct spawn points, or 0 when there are
    /// fewer than two.
    /// </summary>
    public virtual float GetCraneArmTravelDist() 
    {
		float dist = 0;
		for(int i = 0; i < this.spawnPoints.Length; i++)
		{
			for(int j = 0; j < this.spawnPoints.Length; j++)
				if(i != j) dist = UnityEngine.Mathf.Max(dist, UnityEngine.Vector3.Distance(this.spawnPoints[i], this.spawnPoints[j]));
		}
		return dist;
    }

    public virtual void Main()
    {
    }

}
