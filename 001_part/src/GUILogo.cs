using UnityEngine;

public class GUILogo : MonoBehaviour {
	public Texture2D aTexture;
	void OnGUI ()
	{
		if(!aTexture)
		{
			Debug.LogError("Assign a Texture in the inspector.");
			return;
		}
		// Drawn 120 px from the right and from the bottom, so the 100 px box keeps a 20 px
		// margin on both sides.
		GUI.DrawTexture(new Rect(Screen.width-120, Screen.height-120, 100, 100), aTexture, ScaleMode.ScaleToFit, true, 0f);
	}
}
