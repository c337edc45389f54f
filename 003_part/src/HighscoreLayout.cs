using UnityEngine;
using System.Collections;

[System.Serializable]
public class HighscoreLayout : MonoBehaviour {
	
	public Font font;					// The font to use for the highscore list
	public Material fontMat;				// The material to use when displaying the font
	
	ArrayList texts;					// Collection of GUItext representing the score, name or number
	
	//Initializes the highscore text
	public void Init () {		// Called from the highscoremanager
		int dy = 28;					// The distance in y-pixels between the text
		// Rows start half the list above centre and step down, e.g. listCount 10 gives y = 5*28+25
		// = 165 for the first row and 165-9*28 = -87 for the last.
		int y = (HighScore.listCount/2)*dy+25;	// The initial y-position of the text
		int pos_x = -116;				// The x-position of the place
		int name_x = -66;				// The x-position of the name
		int score_x = 62;				// The x-position of the score
		
		texts = new ArrayList();		// Create the collection
		
		GameObject goKit = null;				// The GameObject to create
		
		// Each entry of texts is an ArrayList of three GUITexts in fixed order: place at index 0,
		// name at 1, score at 2; Write and Populate rely on that order.
		for (int i=0;i<HighScore.listCount;i++) { // This for loop positions the text with the specified dy-distance between
			ArrayList hsText = new ArrayList();	// Place 
			
			goKit = new GameObject("hs_"+i+"_pos");	// Create the GameObject hierarchy and add the GUIText component, then apply the associated values
			goKit.transform.parent = transform;	// Attach it to the node
			goKit.transform.localPosition = Vector3.zero;
			goKit.AddComponent(typeof(GUIText));
			goKit.GetComponent<GUIText>().text = string.Empty;
			goKit.GetComponent<GUIText>().font = font;
			goKit.GetComponent<GUIText>().material = fontMat;
			goKit.GetComponent<GUIText>().pixelOffset = new Vector2(pos_x,y);
			hsText.Add(goKit.GetComponent<GUIText>());	// Add it to the collection
			
			goKit = new GameObject("hs_"+i+"_name");	// Create the GameObject hierarchy and add the GUIText component, then apply the associated values
			goKit.transform.parent = transform;	// Attach it to the node
			goKit.transform.localPosition = Vector3.zero;
			goKit.AddComponent(typeof(GUIText));
			goKit.GetComponent<GUIText>().text = "PL"+i;
			goKit.GetComponent<GUIText>().font = font;
			goKit.GetComponent<GUIText>().material = fontMat;
			goKit.GetComponent<GUIText>().pixelOffset = new Vector2(name_x,y);
			hsText.Add(goKit.GetComponent<GUIText>());	// Add it to the collection
			
			goKit = new GameObject("hs_"+i+"_score");	// Create the GameObject hierarchy and add the GUIText component, then apply the associated values
			goKit.transform.parent = transform;	// Attach it to the node
			goKit.transform.localPosition = Vector3.zero;
			goKit.AddComponent(typeof(GUIText));
			goKit.GetComponent<GUIText>().text = "000000";
			goKit.GetComponent<GUIText>().font = font;
			goKit.GetComponent<GUIText>().material = fontMat;
			goKit.GetComponent<GUIText>().pixelOffset = new Vector2(score_x,y);
			hsText.Add(goKit.GetComponent<GUIText>());	// Add it to the collection
			
			texts.Add(hsText);					// Add it to the collection
			
			y-=dy;							// Move the next text dy pixels closer
		}
		
		// Every child starts inactive, including any background objects already under this node,
		// until one of the Show methods turns them on.
		foreach (Transform trans in transform) {
			trans.gameObject.active = false;
		}
	}
	
	//Places a name in the textfield at the specified place
	// _i: the place in the highscore
	// _name: the name to write in 
	public void Write (int _i, string _name) {
		// Out-of-range places are ignored, so a place beyond listCount writes nothing.
		if (_i<0 || _i>=texts.Count)
			return;
		
		ArrayList hsText = texts[_i] as ArrayList;	// Convert it to an arraylist
		GUIText nameText = hsText[1] as GUIText;
		
		nameText.text = _name;	// Apply the text
	}
	
	//Places the name in the textfield at the specified index
	// _data: the full highscore
	// _i: the new place in the highscore
	// _name: the name to write in
	public void Write (ArrayList _data, int _i, string _name) {
		// Searches the shown rows for the one whose stored place equals _i+1, since places in
		// _data are 1-based while _i is 0-based.
		for (int i=0;i<texts.Count;i++) {
			if (i>=_data.Count)
				return;
			
			ArrayList col = new ArrayList(_data[i] as ArrayList);	// Convert the data
			// col[0] must hold a text that parses as an integer, or Convert.ToInt32 throws.
			int plc = System.Convert.ToInt32(col[0].ToString());	// Get the place for the i'th entry
			
			if (plc==_i+1) {		// Whenever the i'th entry is at the same place as our score place
				ArrayList hsText = texts[i] as ArrayList;	// Convert it to an arraylist
				GUIText nameText = hsText[1] as GUIText;
				
				nameText.text = _name;				// ... and apply the text
				
				break;						// Break the loop
			}
		}
	}
	
	//Populates the list with values
	// _data: the full highscore
	// _place: the new score place (needed so it can mark the text red)
	public void Populate (ArrayList _data, int _place) {
		
		for (int t=0;t<texts.Count;t++) {
			ArrayList txt = texts[t] as ArrayList;	// Convert it to an arraylist 
			
			// Rows with no matching data entry are blanked so stale names from an earlier list do
			// not remain.
			if (t>=_data.Count) {
				for (int s=0;s<txt.Count;s++) {
					GUIText pair = txt[s] as GUIText;
					pair.text = string.Empty;
				}
			} else {
				ArrayList col = new ArrayList(_data[t] as ArrayList);	// Convert it to an arraylist
				
				int plc = System.Convert.ToInt32(col[0].ToString());		// Get the place
				
				for (int s=0;s<txt.Count;s++) {				// Put the place, name and score in the texts
					GUIText pair = txt[s] as GUIText;
					string word;
					
					if (s>=col.Count) {		// The name is blank if it has never been saved in the highscore
						word = string.Empty;
					} else {
						word = col[s].ToString();
					}
					
					pair.text = word;
					// Each text has its own colour (the material is shared), so only the new score's
					// row turns red.
					pair.color = (plc==_place+1?Color.red:Color.black);		// Whenever it's the new score, mark it with red
				}
			}
		}
	}
	
	//Clears all the text in the highscore
	public void Clear () {
		for (int t=0;t<texts.Count;t++) {
			ArrayList txt = texts[t] as ArrayList;	// Convert it to an arraylist 
			
			for (int s=0;s<txt.Count;s++) {		// Go through the collection and clear text
				GUIText pair = txt[s] as GUIText;
				pair.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Each Show variant switches only the children it names; children it skips keep whatever state
	/// an earlier call left them in.
	/// </summary>
	public void Show () {
		foreach (Transform child in transform) {
			string label = child.name;
			if (label == "highscoreBG_email") {

			}else if (label == "highscoreBG") {
				continue;
			} else if (label == "highscoreBG_intro") {
				child.gameObject.active = true;
			} else if (label == "email") {
				continue;
			} else if ( label == "limit") {
				continue;
			} else {
				child.gameObject.active = true;
			}
		}
	}
	
	public void ShowFirst () {
		print ("Show first");
		foreach (Transform child in transform) {
			string label = child.name;
			if (label == "highscoreBG_email") {

			}else if (label == "highscoreBG") {
				child.gameObject.active = true;
			} else if (label == "highscoreBG_intro") {
				child.gameObject.active = false;
			} else if (label == "email") {
				continue;
			} else if ( label == "limit") {
				continue;
			} else {
				child.gameObject.active = true;
			}
		}
	}

	/// <summary>
	/// Row texts fall through the empty else and are left as they were, so they stay visible if
	/// ShowFirst ran before.
	/// </summary>
	public void ShowSecond () {
		print ("Show second");
		foreach (Transform child in transform) {
			string label = child.name;
			if (label == "highscoreBG_email") {
				child.gameObject.active = true;
			}else if (label == "highscoreBG") {
				continue;				
			} else if (label == "highscoreBG_intro") {
				continue;
			} else if (label == "email") {
				child.gameObject.active = true;
			} else if ( label == "limit") {
				child.gameObject.active = true;
			} else {

			}
		}
	}

	/// <summary>
	/// Same as ShowSecond but leaves the email child untouched.
	/// </summary>
	public void ShowLimit () {
		print ("Show limit");
		foreach (Transform child in transform) {
			string label = child.name;
			if (label == "highscoreBG_email") {
				child.gameObject.active = true;
			}else if (label == "highscoreBG") {
				continue;				
			} else if (label == "highscoreBG_intro") {
				continue;
			} else if (label == "email") {
				continue;
			} else if ( label == "limit") {
				child.gameObject.active = true;
			} else {

			}
		}
	}

	public void Hide () {
		foreach (Transform child in transform) {
			child.gameObject.active = false;
		}
	}

}
