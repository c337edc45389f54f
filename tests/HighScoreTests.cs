/*
 * Checks the high score table: ranking on Add, the ten-row limit, the windowed view from GetTable,
 * and saving and reloading through PlayerPrefs. Table rebuilds the game and fills
 * HighScore.instance with scores in the given order. Rows in scores hold the name at index 0,
 * while rows from GetTable hold a rank at index 0 and the score at index 2.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class HighScoreTests
{
	static HighScore Table(params int[] scores)
	{
		Game.Build();
		Engine.Step();
		// Scores are added in argument order, so ranking comes from Add and not from the input
		// order.
		foreach (int s in scores) HighScore.instance.Add(s);
		return HighScore.instance;
	}

	/// <summary>
	/// Reads index 2 through ToString, so the score parses whether it is stored as a number or a
	/// string.
	/// </summary>
	static int[] Scores(ArrayList rows) { return rows.Cast<ArrayList>().Select(r => int.Parse(r[2].ToString())).ToArray(); }

	[Fact]
	public void AddRanksHighestFirstAndTiesAboveTheOldScore()
	{
		var hs = Table(300, 100, 200);
		Assert.Equal(new[] { 300, 200, 100 }, Scores(HighScore.GetTable(-1)));
		HighScore.SetName(1, "old");
		// A tie goes above the old entry: the new 200 takes place 1 and pushes the named 200 to
		// place 2.
		Assert.Equal(1, hs.Add(200));
		Assert.Equal("old", ((ArrayList)HighScore.scores[2])[0]);
	}

	[Fact]
	public void AFullTableTakesNoLowerScore()
	{
		var hs = Table(Enumerable.Range(1, 10).Select(i => i * 100).ToArray());
		// Ten scores of 100 to 1000 fill the table, so 50 is refused with -1, while 150 beats only
		// 100 and lands at place 9.
		Assert.Equal(-1, hs.Add(50));
		Assert.Equal(10, HighScore.scores.Count);
		Assert.Equal(9, hs.Add(150));
	}

	[Fact]
	public void GetTableCentresThePlayerAndKeepsTenRows()
	{
		Table(Enumerable.Range(1, 12).Select(i => i * 100).ToArray());
		// With twelve scores and place 10, the window runs from rank 3 to rank 12, keeping ten
		// rows. Place 0 starts at rank 1.
		ArrayList rows = HighScore.GetTable(10);
		Assert.Equal(10, rows.Count);
		Assert.Equal(3, ((ArrayList)rows[0])[0]);
		Assert.Equal(12, ((ArrayList)rows[9])[0]);
		Assert.Equal(1, ((ArrayList)HighScore.GetTable(0)[0])[0]);
	}

	[Fact]
	public void SetNameIgnoresPlacesOutsideTheTable()
	{
		Table(500);
		HighScore.SetName(0, "ada");
		HighScore.SetName(-1, "nobody");
		HighScore.SetName(1, "nobody");
		Assert.Equal("ada", ((ArrayList)HighScore.scores[0])[0]);
	}

	[Fact]
	public void SubmitSavesThroughPlayerPrefsAndInitLoadsItBack()
	{
		var hs = Table(700, 900);
		HighScore.SetName(0, "bob");
		hs.Save(900, "bob");
		// After saving, minscore is the lowest score left in the table, as a string.
		Assert.Equal("700", HighScore.minscore);
		Assert.Contains("bob", PlayerPrefs.GetString("HighScore_Default"));
		// Emptying the list first shows that Init refills it from the saved string.
		HighScore.scores = new ArrayList();
		hs.Init();
		Assert.Equal(new[] { 900, 700 }, Scores(HighScore.GetTable(-1)));
		Assert.Equal("bob", ((ArrayList)HighScore.scores[0])[0]);
	}
}
