/*
 * Drives the built level with keys and simulated time to check the coal and wind mechanics.
 * Holding space feeds the coal plant and spends the CO2 budget, and spending all of it ends the
 * game. The wind gear, overspeed breakdowns and boat repairs follow the keys a, w and s. Each test
 * starts from Level1, moves time only through Engine.Step, Game.Run and Game.WaitFor, and reads
 * GameManager's static fields, so each check depends on the frames stepped before it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CoalWindTests
{
	/// <summary>
	/// Builds the scene and starts play; every test here begins from this state.
	/// </summary>
	static void Level1()
	{
		Game.Build();
		Game.StartGame();
	}

	[Fact]
	public void HoldingSpaceFillsTheCoalPlantAndBurnsCo2()
	{
		Level1();
		var coal = GameObject.Find("CoalPlant");
		var knob = GameObject.Find("KnobCoal").transform;
		// The key stays held across the Run calls below until KeyUp, so the plant burns for the
		// whole two seconds.
		Engine.KeyDown("space");
		Game.Run(1);
		Assert.NotNull(GameObject.Find("CoalChunk(Clone)"));
		Game.Run(1);
		Assert.True(coal.GetComponent<AudioSource>().isPlaying);
		Assert.True(Game.Find<ParticleEmitter>().particleCount > 0);
		Assert.NotEqual(Quaternion.identity, knob.rotation);
		Engine.KeyUp("space");
		// After two seconds of burning, CO2 must be near 1 - 2/17.5 ≈ 0.886, with 0.05 s of slack
		// either way, so a full budget of 1 lasts about 17.5 s of burning; ECoal sits near 0.4 at
		// that point.
		Assert.InRange(GameManager.ECoal, 0.38f, 0.42f);
		Assert.InRange(GameManager.CO2, 1 - 2.05f / 17.5f, 1 - 1.95f / 17.5f);
		// 1.5 s after release, the chunk is gone, the sound has stopped, the fire has shrunk to a
		// y scale of 0.3 to 0.4, and ECoal has fallen to 0.3 to 0.34.
		Game.Run(1.5f);
		Assert.Null(GameObject.Find("CoalChunk(Clone)"));
		Assert.False(coal.GetComponent<AudioSource>().isPlaying);
		Assert.InRange(GameObject.Find("CoalFire").transform.localScale.y, 0.3f, 0.4f);
		Assert.InRange(GameManager.ECoal, 0.3f, 0.34f);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void SpendingTheCo2BudgetEndsTheGame()
	{
		Level1();
		Engine.KeyDown("space");
		// At the 17.5 s rate from the first test, 18 s of holding is enough to bring CO2 below
		// 0.01.
		Game.WaitFor(() => GameManager.CO2 < 0.01f, 18);
		// The budget runs out on the frame of a 0.3 s score tick, which adds that tick's points only.
		typeof(GameManager).GetField("tScore", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game.Manager, 0.3f);
		GameManager.CO2 = 0.0002f;
		// This is the baseline score: the single Step below must move Stage to 5 and add at most
		// 25 points.
		int score = Game.Manager.Score;
		Engine.Step();
		Assert.Equal(5, GameManager.Stage);
		Assert.InRange(Game.Manager.Score, score, score + 25);
		Engine.KeyUp("space");
		Assert.Equal("CO2", GameManager.EndReason);
		// The 0.1 s run lets the end screen appear; Mayor then shows lang0_14, and space moves on
		// to Stage 7.
		Game.Run(0.1f);
		Assert.Equal("lang0_14", Game.Sprite("Mayor"));
		Game.Press("space");
		Assert.Equal(7, GameManager.Stage);
	}

	[Fact]
	public void GearsMatchTheWindOverspeedBreaksTheTurbinesAndTheBoatRepairsThem()
	{
		Level1();
		Game.PatientTown();
		var winds = new HashSet<int>();
		// Ten seconds of frames collect every windStrength seen; the wind must take more than one
		// value and stay within 0 to 3.
		for (float end = Time.time + 10; Time.time < end; Engine.Step()) winds.Add(GameManager.windStrength);
		Assert.True(winds.Count > 1);
		Assert.All(winds, w => Assert.InRange(w, 0, 3));
		Game.Manager.tc = 1000; // the wind holds while the test sets it
		GameManager.windStrength = 2;
		// With the wind at 2, a must give gear 2 and bring EWind to 0.95 to 1 within a second;
		// after w, EWind must fall to 0.45 to 0.55.
		Game.Press("a");
		Game.Run(1);
		Assert.Equal(2, WindEnergy.gear);
		Assert.InRange(GameManager.EWind, 0.95f, 1);
		Game.Press("w");
		Game.Run(1);
		Assert.InRange(GameManager.EWind, 0.45f, 0.55f);
		// The icon whose targetGear is 2 must switch its renderer on and then off, each within two
		// seconds.
		var icon = Object.FindObjectsOfType(typeof(gearicon)).Cast<gearicon>().Single(g => g.targetGear == 2).GetComponent<Renderer>();
		Game.WaitFor(() => icon.enabled, 2);
		Game.WaitFor(() => !icon.enabled, 2);

		// At wind 3, the first mill must break within 3.5 s, and every mill must be broken by
		// then; the broken icon then lights within 2 s, and EWind drops to 0.05 or less.
		GameManager.windStrength = 3;
		var mills = Object.FindObjectsOfType(typeof(WindEnergy)).Cast<WindEnergy>().ToArray();
		Game.WaitFor(() => mills[0].broken, 3.5f);
		Assert.True(mills.All(m => m.broken));
		var blink = GameObject.Find("BrokenIcon").GetComponent<Renderer>();
		Game.WaitFor(() => blink.enabled, 2);
		Game.Run(1);
		Assert.InRange(GameManager.EWind, 0, 0.05f);

		// The boat's start position is kept to check its round trip: at Stage 3, s sends it more
		// than 2 units away within 3 s, all mills are repaired within 6 s, and it returns exactly
		// to start within 5 s.
		var boat = Game.Find<Repairman>().transform;
		Vector3 start = boat.position;
		Assert.Equal(3, GameManager.Stage);
		Game.Press("s");
		Game.Run(3);
		Assert.True(Vector3.Distance(boat.position, start) > 2);
		Game.WaitFor(() => !mills[0].broken, 6);
		Assert.True(mills.All(m => !m.broken));
		Game.WaitFor(() => boat.position == start, 5);
		Game.Press("s");
		Game.Run(1);
		Game.Press("r"); // a trip cut short by leaving the level
		Game.Run(1);
		// Leaving the level with r mid-trip must put the boat back exactly at its start.
		Assert.Equal(start, boat.position);
		Assert.Equal(0, Engine.ExceptionCount);
	}
}
