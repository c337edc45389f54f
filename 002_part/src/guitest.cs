/*
 * Draws one editable text box on screen.
 */
using UnityEngine;




public partial class guitest : MonoBehaviour {



	void Start () {



	}



	void Update(){



	}

    public void OnGUI()
    {
        // Reassigning the result keeps typed edits; length caps at 25.
        stringToEdit = GUI.TextField(new Rect(10, 10, 200, 20), stringToEdit, 25);
    }



}
