/*
 * Plays whole levels to check the town: protests that end the game, citizens moving with the day
 * clock, the CO2 bonus at each level end and the move into the high score, and Dongman's walks as
 * supply and demand change. Stages seen here are 1 for idle, 3 while a level runs, 4 at its end, 5
 * at game over and 7 for the high score. PatientTown is called again each level so that protests
 * don't cut a run short.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TownTests
{
	[Fact]
	public void FourProtestersForSevenSecondsEndTheGame()
	{
		Game.Build();
		Game.StartGame();
		// Without coal, and without wind once it calms, the first citizen protests two seconds
		// after the shortfall passes his limit.
		float limit = Game.Find<Citizen>().satisfactionLimit, over = -1;
		Game.WaitFor(() => {
			if (over < 0 && GameManager.consumption - GameManager.energy > limit) over = Time.time;
			return Citizen.NoOfProtest > 0;
		}, 20);
		Assert.InRange(Time.time - over, 1.9f, 2.1f);
		Game.WaitFor(() => Citizen.NoOfProtest == 4, 20);
		float all = Time.time;
		Game.WaitFor(() => GameManager.Stage == 5, 8);
		// Once all four protest, the game ends 6.9 to 7.1 seconds later.
		Assert.InRange(Time.time - all, 6.9f, 7.1f);
		Assert.Equal("Protest", GameManager.EndReason);
		Game.Run(0.1f);
		Assert.Equal("lang0_13", Game.Sprite("Mayor"));
		// The protest count is cleared when the game ends.
		Assert.Equal(0, Citizen.NoOfProtest);
		Game.Press("space");
		Assert.Equal(7, GameManager.Stage);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void CitizensGoToWorkByDayAndHomeAtNightWhileTheClockTicks()
	{
		Game.Build();
		Game.StartGame();
		Game.PatientTown();
		var citizen = Game.Find<Citizen>();
		// Exact position equality means the citizen has reached arbejde.
		Game.WaitFor(() => citizen.transform.position == citizen.arbejde.position, 8);
		Game.Press("r"); // a new game, begun while the town is at work
		Game.StartGame();
		var clock = GameObject.Find("Clock").GetComponent<GUITexture>();
		var sun = Game.Manager.lights[0];
		Color day = sun.color;
		Game.WaitFor(() => citizen.transform.position == citizen.arbejde.position, 8);
		Assert.Equal("clock1", clock.texture.name);
		Assert.True(Game.Manager.sky.position.y > -12);
		Game.WaitFor(() => citizen.transform.position == citizen.hjem.position, 15);
		// The citizen is home only after gameTime passes 0.55, and the clock turns to clock2
		// later.
		Assert.True(GameManager.gameTime > 0.55f);
		Game.WaitFor(() => clock.texture.name == "clock2", 5);
		Game.Run(2);
		Assert.NotEqual(day.b, sun.color.b);
		// By night the sun's blue has changed and the sky has sunk below -18.
		Assert.True(Game.Manager.sky.position.y < -18);
		Game.WaitFor(() => citizen.transform.position == citizen.arbejde.position, 20);
		Assert.Equal("clock3", clock.texture.name);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void EachLevelEndsWithTheCo2BonusAndSpaceStartsTheNextCurveThenTheHighscore()
	{
		Game.Build();
		Game.StartGame();
		Game.PatientTown();
		float peak1 = 0;
		// Only consumption before gameTime 0.75 goes into peak1, which is compared with level 2
		// over the same span.
		Game.WaitFor(() => { if (GameManager.gameTime < 0.75f) peak1 = Mathf.Max(peak1, GameManager.consumption); return GameManager.Stage == 4; }, 61);
		int before = Game.Manager.Score;
		// Score is padded to five digits with a zero added: a Score of 123 shows as 001230.
		Assert.Equal(before.ToString("00000") + "0", Game.Manager.scoreText.text);
		Game.WaitFor(() => GameManager.addButton, 8);
		Engine.Step();
		Assert.Equal(0, GameManager.CO2);
		// CO2 is counted down to 0 and the score gains between 1125 and 1350.
		Assert.InRange(Game.Manager.Score - before, 75 * 15, 90 * 15);
		Assert.True(GameObject.Find("AddButton").GetComponent<GUITexture>().enabled);
		Assert.Equal("lang0_10", Game.Sprite("Dong"));
		Game.Press("space");
		Assert.Equal(3, GameManager.Stage);
		Assert.Equal(2, GameManager.Level);
		// The next level starts at CO2 1.
		Assert.Equal(1, GameManager.CO2);
		Game.Run(0.1f);
		Assert.Equal("level1", GameObject.Find("StartSign").GetComponent<Renderer>().material.mainTexture.name);
		Game.PatientTown();
		float peak2 = 0;
		Game.WaitFor(() => { peak2 = Mathf.Max(peak2, GameManager.consumption); return GameManager.gameTime >= 0.75f; }, 16);
		Assert.InRange(peak1, 0.59f, 0.61f);
		// Level 2 peaks at 0.75 to 0.77 against 0.59 to 0.61 in level 1.
		Assert.InRange(peak2, 0.75f, 0.77f);
		for (int level = 2; level <= 3; level++) {
			Game.PatientTown();
			Game.WaitFor(() => GameManager.Stage == 4, 60);
			Game.WaitFor(() => GameManager.addButton, 8);
			Engine.Step();
			// Level 2 ends on sprite lang0_11 and level 3 on lang0_12, and the space after level 3
			// goes to the high score, stage 7.
			Assert.Equal("lang0_" + (level + 9), Game.Sprite("Dong"));
			Game.Press("space");
		}
		Assert.Equal(7, GameManager.Stage);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	/// <summary>
	/// Drops the height, so only position on the ground is compared while walking.
	/// </summary>
	static Vector3 Ground(Vector3 p) { return new Vector3(p.x, 0, p.z); }

	// In the intro nothing updates supply and demand, so the test sets them.
	[Fact]
	public void DongmanWalksOutAboveHalfOversupplyAndHomeBelowPointFour()
	{
		Game.Build();
		Game.WaitFor(() => GameManager.Stage == 1, 1);
		Game.Press("space");
		var dong = Game.Find<Dongman>();
		GameManager.consumption = 0.2f;
		// The surplus is 0.49, under half, so Dongman stays at hjem.
		GameManager.energy = 0.69f;
		Game.Run(1);
		Assert.Equal(dong.hjem.position, dong.transform.position);
		// A surplus of 0.55 sends him out to the rally point.
		GameManager.energy = 0.75f;
		Game.WaitFor(() => Ground(dong.transform.position) == Ground(dong.rallyPoint.position), 9);
		Assert.True(dong.icon.GetComponent<Renderer>().enabled);
		// At 0.45 he stays out, since he only turns back below 0.4.
		GameManager.energy = 0.65f;
		Game.Run(1);
		Assert.Equal(Ground(dong.rallyPoint.position), Ground(dong.transform.position));
		// At 0.35 he walks back to hjem.
		GameManager.energy = 0.55f;
		Game.WaitFor(() => Ground(dong.transform.position) == Ground(dong.hjem.position), 9);
	}
}
