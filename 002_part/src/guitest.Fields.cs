using UnityEngine;

// The text that guitest's field edits.
public partial class guitest : MonoBehaviour {
	public string stringToEdit = string.Empty;
}
