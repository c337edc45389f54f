/*
 * Keeps a ranked score table for each of several slots, stored as JSON in PlayerPrefs under the
 * active slot's key. Init or a slot switch loads that table into the shared static scores list.
 * Add inserts a score in descending order, SetName fills in its name, and Save or Submit
 * recomputes minscore and writes the table back. GetTable returns numbered copies of rows for
 * display. Each row is a two-item list of name and score, and the static members reach the scene's
 * single instance through the instance property.
 */
using UnityEngine;
using System.Collections;

public class HighScore : MonoBehaviour {

	public string key = "tax";
	public int offeremail;
	private int scoreindex = -1;
	public string hiscorekeeper_url = "http://scores.example/tax/json/";
	private static HighScore s_Instance;
	public static HighScore instance {
		get {
			if (s_Instance == null) {
				// The scene's HighScore is found on first use and cached; if there is none, the
				// property logs and returns null.
				s_Instance = FindObjectOfType(typeof(HighScore)) as HighScore;
				if (s_Instance == null)
					Debug.Log ("Could not locate an HighScore object. You have to have exactly one HighScore in the scene.");
			}
			return s_Instance;
		}
	}

	public static ArrayList scores;
	public static int listCount = 10;
	public static bool available = true;
	public static int maxScores = 10;
	 public static string minscore = "0";
	/// <summary>
	/// Indexes scrnames to pick the active slot, starting at 0, the default slot.
	/// </summary>
	private int activeHighScoreIndex;
	private readonly string[] scrnames = new string[]{"HighScore_Default","HighScore_Event1","HighScore_Event2","HighScore_Event3"}; 

	public static void ResetHighScore() {
		DebugMsg.Display("Highscore reset:\n\""+instance.scrnames[instance.activeHighScoreIndex]+"\"");
		// The stored key is deleted and the table reloaded, so the emptied table shows at once.
		PlayerPrefs.DeleteKey(instance.scrnames[instance.activeHighScoreIndex]);
		instance.load_from_playerprefs();
	}

	public static void CycleHighscores() {
		instance.activeHighScoreIndex++;
		if(instance.activeHighScoreIndex>=instance.scrnames.Length) {
			instance.activeHighScoreIndex = 0;
		}
		DebugMsg.Display("Active highscore:\n\""+instance.scrnames[instance.activeHighScoreIndex]+"\"");
		instance.load_from_playerprefs();
	}
	public static void SetHighscoreIndex(int index) {
		DebugMsg.Display("Active highscore:\n\""+instance.scrnames[index]+"\"");
		// The message is shown even when the index is unchanged, but the reload is skipped then.
		if(index==instance.activeHighScoreIndex) {
			return;
		}
		instance.activeHighScoreIndex = index;
		instance.load_from_playerprefs();
	}

	void load_from_playerprefs() {
		if(PlayerPrefs.HasKey(scrnames[activeHighScoreIndex])) {
			Debug.Log ("Highscore in playerprefs");
			string scorestr = PlayerPrefs.GetString(scrnames[activeHighScoreIndex]);
			Debug.Log(scorestr);
			scores = (ArrayList)MiniJSON.JsonDecode(scorestr);     
			if(scores.Count>0) {
				// The list is kept in descending order, so the last row's score field becomes
				// minscore.
				minscore = ((ArrayList)scores[scores.Count-1])[1].ToString();
			} else {
				minscore = "0";
			}
			Debug.Log (minscore);
		} else {
			Debug.Log ("No highscore in playerprefs");
			scores = new ArrayList();
			minscore = "0";
		}
	}

	void save_to_playerprefs() {
		string scorestr = MiniJSON.JsonEncode(scores);
		PlayerPrefs.SetString(scrnames[activeHighScoreIndex],scorestr);
	}

	public void Init()
	{
		load_from_playerprefs();
	}
	public void Submit(string username, string score) {
		Debug.Log ("Submit");
		if(scores.Count>0) {
			// Takes the tenth row, or the last if there are fewer than ten, as the lowest listed
			// score; e.g. 14 rows give index 9.
			minscore = ((ArrayList)scores[Mathf.Min(scores.Count-1,9)])[1].ToString();
		} else {
			minscore = "0";
		}
		Debug.Log ("Minscore = "+minscore);
		save_to_playerprefs();
	}

	public void Save(int iscore, string name) {
		Debug.Log("score: "+iscore);
		Submit(name, iscore.ToString());
	}

	/// <summary>
	/// Inserts the score before the first stored score it ties or beats, returning its rank index;
	/// e.g. scores 90, 70, 50 and a new 70 give index 1. Only the first maxScores rows are
	/// searched, and the list is not trimmed afterwards.
	/// </summary>
	public int Add(int _newScore) {
		int i=0;
		for(;i<Mathf.Min(maxScores,scores.Count);i++) {
			ArrayList sc = (ArrayList)scores[i];
			int score = int.Parse(sc[1].ToString());
			if(_newScore>=score) {
				ArrayList item = new ArrayList();
				// A blank three-space name marks the row until SetName fills it in.
				item.Add("   ");
				item.Add(_newScore);
				scores.Insert(i,item);
				scoreindex = i;
				return i;
			}
		}
		// Reached when no checked score was beaten; the score is appended only while fewer than
		// maxScores rows exist, otherwise -1 is returned.
		if(i<maxScores) {
			ArrayList item = new ArrayList();
			item.Add("   ");
			item.Add(_newScore);
			scores.Insert(i,item);
			scoreindex = i;
			return i;
		}
		scoreindex = -1;
		return -1;
	}

	/// <summary>
	/// With -1 this returns the first listCount rows; otherwise it returns a window of rows around
	/// the player's row. Each output row is a copy with its 1-based rank put first, so stored rows
	/// stay unchanged.
	/// </summary>
	public static ArrayList GetTable(int _playerIndex) {
		ArrayList output = new ArrayList();
		if(_playerIndex==-1) {
			for(int j=0;j<Mathf.Min(listCount,scores.Count);j++) {
				ArrayList single = new ArrayList((ArrayList)scores[j]);
				single.Insert(0,j+1);
				output.Add(single);
			}
			return output;
		}
		// E.g. listCount 10 and player index 12 start the window at 7 and end it at 17 or at the
		// list length.
		int firstListIndex = Mathf.Max (0,(_playerIndex-(listCount/2)));
		int lastListIndex = Mathf.Min(firstListIndex+listCount,scores.Count);
		// Moves the start back while the window is short; with 14 rows, the start goes from 7 to
		// 4, so ten rows show.
		for(;firstListIndex>0 && lastListIndex-listCount<firstListIndex;firstListIndex--) {

		}
		for(int i=firstListIndex;i<lastListIndex;i++) {
			ArrayList a = new ArrayList((ArrayList)scores[i]);
			a.Insert(0,i+1);
			output.Add (a);
		}
		return output;
	}
		
	public static void SetName(int _i,string _name) {
		// Out-of-range indices, including the -1 that Add returns for an unranked score, are
		// ignored.
		if(_i>=scores.Count || _i<0) {
			return;
		}
		ArrayList hs = (ArrayList)scores[_i];
		hs[0] = _name;
	}
}
