/*
 * Each nonzero Tick shows the next tex frame, Tick(0) shows the first, and past the end the
 * texture stays.
 */
using UnityEngine;

[System.Serializable]
public class UpdateClock : MonoBehaviour {

	public Texture2D[] tex;
	private int i;

	public void Tick (int state) {
           
		if (state != 0) 		
			i += 1;
		else
			i = 0;
	
		if (i < tex.Length)
			((GUITexture)GetComponent("GUITexture")).texture = tex[i];
	
	}

}
