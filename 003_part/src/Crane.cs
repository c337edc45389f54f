/*
 * During stage 3, each frame turns the arrow keys and the Vertical and Horizontal axes into a
 * normalized root position (0 is the drop end, 1 the pickup end) and an arm position, then places
 * the crane parts by interpolating between limits recorded in SetupCrane, so SetupCrane must run
 * in Start before MoveCrane. At the pickup end the claw lowers while a downward raycast hits
 * something, and CraneTrigger then calls Grab to parent the load to the claw. At the drop end with
 * the arm fully in, the claw lowers and Drop passes the load to powerplant.StartBurn. Queue and
 * ValidateDrop both hold a loaded crane back while the plant's burnPct is below addLimit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Crane : MonoBehaviour {
	public Transform armUpper;
	public Transform armLower;
	public Transform claw;
	
	public BioEnergy powerplant;
	
	public Transform rootLimit1;
	public Transform rootLimit2;
	
	public AudioSource audioDrop;
	public AudioSource audioBlock;
	
	private float speed = 0.5f; // main crane moving speed
	private float armSpeed = 0.75f; 
	private float clawSpeed = 1.5f; 
	
	private float led1Travel = 0.6f;
	private float led2Travel = 0.6f;
	private float clawTravel = 0.6f;
	
	private Vector3[] led1Limits = new Vector3[2];
	private Vector3[] led2Limits = new Vector3[2];
	private Vector3[] rootLimits = new Vector3[2];
	private Vector3[] clawLimits = new Vector3[2];
	
	private float rootPos = 0.5f; // normalized position of root (0..1)
	private float armPos; // normalized position of arm
	private float clawPos; // normalized position of claw
	
	private float waitLimit = 0.3f; // waiting position when plant is filled with bio-mass
	
	private Transform load;
	
	private LineRenderer lr;
	
	public virtual void Start () {
		SetupCrane();
	}

	public virtual void Update () {
		if(GameManager.Stage == 3) {
			MoveCrane();
			StartCoroutine(CraneSound());
			
			DrawHelpers();
		}
	}
	
	public virtual void MoveCrane() {
		float arm = 0;
		float root = 0;
		
		if(Input.GetKey(KeyCode.UpArrow)) root = 1;
		else if(Input.GetKey(KeyCode.DownArrow)) root = -1;
		
		if(Input.GetKey(KeyCode.LeftArrow)) arm = -1;
		else if(Input.GetKey(KeyCode.RightArrow)) arm = 1;
		
		// Up lowers rootPos toward the drop end; a key plus a full axis gives 2, clamped to 1, so
		// at speed 0.5 a full traverse takes about 2 seconds.
		rootPos -= Mathf.Clamp(root + Input.GetAxis("Vertical"), -1.0f, 1.0f) * Time.deltaTime * speed;
		armPos += Mathf.Clamp(arm + Input.GetAxis("Horizontal"), -1.0f, 1.0f) * Time.deltaTime * armSpeed;
	
		rootPos = Mathf.Clamp01(rootPos);
		
		float pos = rootPos;
		
		// Queue may push rootPos back up to waitLimit; comparing it with the value before lets the
		// block sound play only while the crane is being held back.
		rootPos = Queue(rootPos);
		
		if(pos != rootPos) {
			if(!audioBlock.isPlaying) audioBlock.Play();
		} else {
			if(audioBlock.isPlaying) audioBlock.Stop();
		}
		
		armPos = Mathf.Clamp01(armPos);
		
		if(rootPos == 0 || rootPos == 1) { // root has reached the drop point or pickup point
			if(rootPos == 0) { // drop point
				if(load) { // there is load in the claw
					if(armPos == 0) {
						if(ValidateDrop()) {
							// At clawSpeed 1.5 the claw reaches 0.55 and drops the load about 0.37
							// seconds after lowering starts.
							clawPos += clawSpeed * Time.deltaTime;
							
							if(clawPos >= 0.55f) {
								Drop();
							}
						}
					}
				} else {
					clawPos -= clawSpeed * Time.deltaTime;
				}
			} else { // pickup point
				if(load) { // there is load in the claw
					clawPos -= clawSpeed * Time.deltaTime;
				} else {
					if(ValidatePickup()) {
						clawPos += clawSpeed * Time.deltaTime;
					} else {
						clawPos -= clawSpeed * Time.deltaTime;
					}
				}
			}
		} else {
			clawPos -= clawSpeed * Time.deltaTime;
		}
		
		clawPos = Mathf.Clamp01(clawPos);
	
		// move root
		transform.position = Vector3.Lerp(rootLimits[0], rootLimits[1], rootPos);
		// move upper arm
		armUpper.localPosition = Vector3.Lerp(led1Limits[0], led1Limits[1], armPos);
		// move lower arm
		armLower.localPosition = Vector3.Lerp(led2Limits[0], led2Limits[1], armPos);
		// move claw
		claw.localPosition = Vector3.Lerp(clawLimits[0], clawLimits[1], clawPos);
		// The line renderer's first point sits above the claw by clawPos times clawTravel plus
		// 0.1, so a fully lowered claw gives 0.7.
		lr.SetPosition(0, (Vector3.up * (clawPos * clawTravel + 0.1f)));
	}
	
	public virtual IEnumerator CraneSound() {
		while(Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0) {
			if(!GetComponent<AudioSource>().isPlaying) GetComponent<AudioSource>().Play();
			yield return null;
		}	
		GetComponent<AudioSource>().Stop();
	}
	
	public virtual void Grab(Transform _load) {		
		// A second trigger while already carrying is ignored.
		if(load) return;
		// Spawn gets the load's position before it is moved under the claw.
		powerplant.Spawn (_load.position);
		
		load = _load;
		load.parent = claw;
		load.position = claw.position - (Vector3.up * 0.7f);
	}
	
	public virtual void Drop() {
		if(!audioDrop.isPlaying)audioDrop.Play();
		load.parent = null;
		
		powerplant.StartBurn(load);
		load = null;
		
		GetComponent<AudioSource>().Play();
	}
	
	public virtual void SetupCrane() {		
		rootLimits[0] = rootLimit1.position;
		rootLimits[1] = rootLimit2.position;
		
		float travelx = powerplant.GetCraneArmTravelDist();	
		
		led1Limits[0] = armUpper.localPosition;
		// Both arm parts shift left by half of the plant's reported travel distance at armPos 1.
		led1Limits[1] = armUpper.localPosition - Vector3.right * travelx * 0.5f;
		
		led2Limits[0] = armLower.localPosition;
		led2Limits[1] = armLower.localPosition - Vector3.right * travelx * 0.5f;
		
		clawLimits[0] = claw.localPosition;
		// The claw's lowest point is clawTravel below its starting local position.
		clawLimits[1] = claw.localPosition - Vector3.up * clawTravel;
		
		lr = claw.GetComponent(typeof(LineRenderer)) as LineRenderer;
	}
	
	public virtual void ResetAll() {

	}
	
	/// <summary>
	/// Layer mask 2 makes the pickup raycast see only layer 1.
	/// </summary>
	private int bitMask = 2;
	
	public virtual bool ValidatePickup() {
		RaycastHit hit;
		// Casts 10 units straight down from the claw.
		return Physics.Raycast(claw.position, -Vector3.up, out hit, 10, bitMask);
	}
	
	public virtual float Queue(float _val) {
		if(powerplant.unit) {
			if(load) {
				// With a plant unit present and burnPct under addLimit, a loaded crane cannot move
				// below waitLimit 0.3 toward the drop end.
				if(powerplant.burnPct < powerplant.addLimit) return Mathf.Max(_val, waitLimit);
				else return _val;
			} else {
				return _val;
			}
		} else {
			return _val;
		}
	}
	
	public virtual bool ValidateDrop() {
		if(powerplant.unit) {
			// Blocks dropping under the same burn condition Queue uses.
			if(powerplant.burnPct < powerplant.addLimit) return false;	
			else return true;
		} else {
			return true;
		}
	}
	
    public virtual void DrawHelpers()
    {
        Support.DrawCross(rootLimit1.position, 0.5f, Color.yellow);
        Support.DrawCross(rootLimit2.position, 0.5f, Color.yellow);
        
        Debug.DrawLine(rootLimit1.position, rootLimit2.position, Color.yellow);
    }
}
