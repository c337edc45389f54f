using UnityEngine;

[System.Serializable]
public class AddButton
        : UnityEngine.MonoBehaviour
{
    
    public AddButton() 
    {
    }
    public virtual void Update()
    {
		var  enable = true;
		// The GUITexture mirrors GameManager.addButton every frame.
		if(GameManager.addButton == enable)
			this.GetComponent<GUITexture>().enabled = true;
		else
			this.GetComponent<GUITexture>().enabled = false;
    }

    public virtual void Main()
    {
    }
    
}
