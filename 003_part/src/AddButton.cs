/*
 * Each frame, shows or hides this object's GUI texture to match the GameManager.addButton flag.
 */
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
		this.GetComponent<GUITexture>().enabled = GameManager.addButton;
    }

    public virtual void Main()
    {
    }
    
}
