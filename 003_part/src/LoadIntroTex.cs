/*
 * Sets the GUITexture to Language's texture TextureNumber, but only when LoadTex is called.
 */
using UnityEngine;

[System.Serializable]
public class LoadIntroTex : MonoBehaviour {

	public int TextureNumber;
		
	public void LoadTex () {
		((GUITexture)GetComponent("GUITexture")).texture = Language.GetTexture(TextureNumber).texture;
	}

}
