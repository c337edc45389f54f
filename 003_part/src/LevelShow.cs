/*
 * Shows the renderer only in stage 3 and textures it by level, so Level must be 1 to
 * textures.Length.
 */
using UnityEngine;

[System.Serializable]
public class LevelShow : MonoBehaviour {

    public Texture2D[] textures;

    // Update is called once per frame
    public void Update() {
        bool show = GameManager.Stage == 3;
        GetComponent<Renderer>().enabled = show;

        if (show)
            GetComponent<Renderer>().material.mainTexture = textures[GameManager.Level - 1];


    }
}
