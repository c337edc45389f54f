/*
 * Each time it is enabled, puts Language's texture number TextureNumber on the GUITexture, and
 * skips this when none comes back.
 */
using UnityEngine;

[System.Serializable]
public class LoadHiscoreTex : MonoBehaviour {

	public int TextureNumber;

	public void OnEnable () {
		LoadTex();
	}
	
	public void LoadTex () {
		if (Language.GetTexture(TextureNumber)) {
			((GUITexture)GetComponent("GUITexture")).texture = Language.GetTexture(TextureNumber).texture;
		}
	}
}
