/*
 * In the editor's scene view, draws the icon file named by handle at this object's position.
 */
using UnityEngine;

[System.Serializable]
public class DrawHandle
        : UnityEngine.MonoBehaviour
{
    public string handle = "blkCircle";
    
    public virtual void OnDrawGizmos()
    {
        //and here is the method Gizmos.DrawIcon

        Gizmos.DrawIcon(this.transform.position,this.handle);

    }

    public virtual void Main()
    {
    }
}
