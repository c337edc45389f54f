/*
 * Shown only in stages 0, 1, 3 and 7; the GUI is rotated about a fixed pivot before the pointer
 * texture is drawn.
 */
using UnityEngine;

// Turns the time-of-day pointer.

[System.Serializable]
public class DaytimePointer : MonoBehaviour {
	public Texture2D pointerTex;
	private Vector2 center;
	
	public virtual void Start () {
		// Fixed pivot in GUI pixels.
		center = new Vector2(68, 68);
		
	}

	public virtual void OnGUI () {
		if(GameManager.Stage == 0 || GameManager.Stage == 1 || GameManager.Stage == 3 || GameManager.Stage == 7) {
			// One full turn per 3 units of gameTime, so gameTime 1.5 gives 180 degrees.
			float time = (GameManager.gameTime / 3) * 360;
			GUIUtility.RotateAroundPivot(time, center);
			GUI.DrawTexture (new Rect(center.x-16, center.y-48, 32, 64), pointerTex, ScaleMode.StretchToFill, true, 0);
		}
	}
}
