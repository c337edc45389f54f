/*
 * Scrolls this renderer's texture vertically; in stage 3 the scroll speed follows the energy
 * values chosen by netType, in other stages it advances at a fixed 0.5 per second.
 */
using UnityEngine;

[System.Serializable]
public class ElectricGrid : MonoBehaviour {
	public string netType;
	private float Speed;
	
	/// <summary>
	/// Static, so the city and section grids read speeds set by the plant and mill instances; they
	/// may lag one frame depending on update order.
	/// </summary>
	private static float millSpeed;
	private static float plantSpeed;
	
	private float scrollSpeed;
	private float offset;

	public virtual void Update () {
		if(GameManager.Stage == 3) {
			if(netType == "plant") {
				// ECoal 0.8 doubles to 1.6 and rounds to 2.
				float waveCoal = Mathf.Round(GameManager.ECoal * 2);
				float waveBio = Mathf.Round(GameManager.EBio * 2);
				
				plantSpeed = waveBio + waveCoal;
				
				Speed = plantSpeed;
			}
			
			if(netType == "mill") {
				millSpeed = Mathf.Round(GameManager.EWind * 2 + 0.1f);
		
				Speed = millSpeed;
			}
			
			if(netType == "city") {
				Speed = plantSpeed + (millSpeed / 2);
			}
			
			if(netType == "section") {
				Speed = Mathf.Max(millSpeed, plantSpeed);
			}
			
			// Eases toward the target speed instead of jumping to it.
			scrollSpeed = Mathf.Lerp(scrollSpeed, Speed, Time.deltaTime);
			
			offset += scrollSpeed * Time.deltaTime;
		} else {
			offset += Time.deltaTime * 0.5f;
		}
			
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, offset);
	}
}
