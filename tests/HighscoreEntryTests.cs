/*
 * Plays level 1 to a game over and drives the high score screens with keys, checking what is
 * shown, what is saved and what survives a fresh scene. Fill writes a table straight into
 * PlayerPrefs under the default key before the game reads it. GameManager.hsMode marks the entry
 * phase: 0 for name entry and 2 for the step that follows or replaces it. The last test switches
 * the active table with tab and number keys and clears it with delete.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HighscoreEntryTests
{
	/// <summary>
	/// Each table cell is a GUIText named hs_, then the row, then the part, such as hs_0_name.
	/// </summary>
	static GUIText Row(int row, string part) { return GameObject.Find("hs_" + row + "_" + part).GetComponent<GUIText>(); }

	// A level 1 ended by burning the CO2 budget, then space into the highscore.
	static void GameOver()
	{
		Game.StartGame();
		Game.Hold("space", () => GameManager.Stage == 5, 18);
		Game.Press("space");
		Game.Run(0.6f);
	}

	static void Fill(int count, int score)
	{
		var table = new ArrayList();
		// Rows are stored as name and score, with scores falling by one: Fill(2, 10) stores p0
		// with 10 and p1 with 9.
		for (int i = 0; i < count; i++) table.Add(new ArrayList { "p" + i, score - i });
		PlayerPrefs.SetString("HighScore_Default", MiniJSON.JsonEncode(table));
	}

	[Fact]
	public void NameAndEmailAreEnteredByKeysSavedAndLoadedInANewScene()
	{
		Game.Build();
		string prefs = PlayerPrefs.Path;
		Fill(2, 10);
		GameOver();
		// Name entry opens only because the game score beats the two low rows that were filled in.
		Assert.Equal(0, GameManager.hsMode);
		// The shown score is Score followed by a zero, so the saved value is ten times Score.
		int score = Game.Manager.Score * 10;
		Game.Press("up");
		Game.Press("right");
		Game.Press("down");
		Assert.Equal("ba", Row(0, "name").text);
		// The row being edited is drawn red and the rest black.
		Assert.Equal(Color.red, Row(0, "name").color);
		Assert.Equal(Color.black, Row(1, "name").color);
		Game.Press("space");
		Assert.Equal(2, GameManager.hsMode);
		Engine.Step();
		Engine.Type("ada@@x..dk!");
		Engine.Step();
		Assert.Equal("ada@x.dk", Game.Manager.email_string);
		// A return at once keeps the screen at mode 2; only a return after a second returns to
		// stage 1.
		Game.Press("return");
		Assert.Equal(2, GameManager.hsMode);
		Game.Run(1);
		Game.Press("return");
		Game.Run(0.1f);
		Assert.Equal(1, GameManager.Stage);

		// Rebuilding on the same prefs path shows that the table now loads from disk.
		Game.Build(prefs);
		Game.WaitFor(() => GameObject.Find("hs_0_name") != null, 16);
		Assert.Equal("ba", Row(0, "name").text);
		Assert.Equal(score.ToString(), Row(0, "score").text);
		Assert.Equal("p0", Row(1, "name").text);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void AScoreThatDoesNotPlaceSkipsNameEntryAndLeavesTheTable()
	{
		Game.Build();
		// Ten rows near a million leave no place for the game score, so name entry is skipped and
		// mode 2 comes straight away.
		Fill(10, 1000000);
		string before = PlayerPrefs.GetString("HighScore_Default");
		GameOver();
		Assert.Equal(2, GameManager.hsMode);
		Game.Run(1);
		Game.Press("return");
		Game.Run(0.1f);
		Assert.Equal(1, GameManager.Stage);
		Assert.Equal(10, HighScore.scores.Count);
		Assert.Equal(before, PlayerPrefs.GetString("HighScore_Default"));
	}

	[Fact]
	public void TabAndNumbersPickATableAndDeleteEmptiesIt()
	{
		Game.Build();
		Fill(3, 500);
		Game.WaitFor(() => GameManager.Stage == 1, 1);
		var message = Game.Find<DebugMsg>().text;
		// Tab switches to the HighScore_Event1 table, which starts empty, and pressing 1 brings
		// back the three filled rows.
		Game.Press("tab");
		Assert.Equal("Active highscore:\n\"HighScore_Event1\"", message.text);
		Assert.Empty(HighScore.scores);
		Game.Press("1");
		Assert.Equal(3, HighScore.scores.Count);
		// The message is still on after 5 seconds and off by 6.
		Game.Run(5);
		Assert.True(message.enabled);
		Game.Run(1);
		Assert.False(message.enabled);
		Game.Press("delete");
		Assert.Equal("Highscore reset:\n\"HighScore_Default\"", message.text);
		Assert.Empty(HighScore.scores);
		// Delete empties the list and also removes the key from PlayerPrefs.
		Assert.False(PlayerPrefs.HasKey("HighScore_Default"));
		Game.WaitFor(() => GameObject.Find("hs_0_name") != null, 16);
		Assert.Equal("", Row(0, "name").text);
		Game.Press("4");
		Game.Press("tab");
		Assert.Equal("Active highscore:\n\"HighScore_Default\"", message.text);
	}
}
