/*
 * Each frame copies GameManager.textCounter and Level into p and l, hides the Image, then
 * re-enables it with a sprite from Language.GetTexture: an intro image in stage 2 once the main
 * camera's CameraZoom reports done, or a level image in stage 4 when textCounter is 0.
 */
using UnityEngine;
using UnityEngine.UI;

// Shows the Dong character's text images.

[System.Serializable]
public class DongCharacter : MonoBehaviour {
	
	public int p;
	public int l;
	
	public virtual void Update () {
		p = GameManager.textCounter;
		l = GameManager.Level;
		
		bool cameraZoom = ((CameraZoom)Camera.main.GetComponent(typeof(CameraZoom))).done();
		
		// Disabling first means any frame matching neither case ends with the image hidden.
		GetComponent<Image>().enabled = false;
		// The intro shows for textCounter 1..11 once the zoom is done; 10 and 11 keep the last
		// sprite, and the check below hides it again at 11.
		if(GameManager.Stage == 2 && p >= 1 && p <= 11 && cameraZoom) {
			ShowDongIntro();
		} else {
			HideDong();
		}
		if(p == 11) HideDong();
		// Checked after the intro branch, so the stage 4 image shows even though that branch has
		// just hidden it.
		if(GameManager.Stage == 4 && p == 0) {
			ShowDongMid();
		}
	}
	
	/// <summary>
	/// Maps p 1 to 9 onto texture indices 1 to 9, then enables the image whatever p is.
	/// </summary>
	public virtual void ShowDongIntro () {
		if(p == 1) GetComponent<Image>().sprite = Language.GetTexture(1);
		if(p == 2) GetComponent<Image>().sprite = Language.GetTexture(2);
		if(p == 3) GetComponent<Image>().sprite = Language.GetTexture(3);
		if(p == 4) GetComponent<Image>().sprite = Language.GetTexture(4);
		if(p == 5) GetComponent<Image>().sprite = Language.GetTexture(5);
		if(p == 6) GetComponent<Image>().sprite = Language.GetTexture(6);
		if(p == 7) GetComponent<Image>().sprite = Language.GetTexture(7);
		if(p == 8) GetComponent<Image>().sprite = Language.GetTexture(8);
		if(p == 9) GetComponent<Image>().sprite = Language.GetTexture(9);
		
		GetComponent<Image>().enabled = true;
	}
	
	/// <summary>
	/// Levels 1, 2 and 3 map to textures 10, 11 and 12; any other level keeps the current sprite
	/// but still enables the image.
	/// </summary>
	public virtual void ShowDongMid() {
		if(l == 1) GetComponent<Image>().sprite = Language.GetTexture(10); 
		if(l == 2) GetComponent<Image>().sprite = Language.GetTexture(11);
		if(l == 3) GetComponent<Image>().sprite = Language.GetTexture(12);
		
		GetComponent<Image>().enabled = true;
	}
	
	public virtual void HideDong () {
		GetComponent<Image>().enabled = false;
	}
}
