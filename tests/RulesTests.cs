using UnityEngine;
using Xunit;

public class RulesTests
{
	// Typing reaches the rest of the e-mail filter: here the 30-character cut and an '@' after a
	// period once one was kept.
	[Fact]
	public void TheEmailFilterCutsAtThirtyAndKeepsOneAtSign()
	{
		Game.Build();
		var gm = Game.Manager;
		Assert.Equal(30, gm.removeSpecialChars(new string('x', 40)).Length);
		Assert.Equal("a@b.cd", gm.validate_email("a@b.c@d"));
	}

	// Three points, steps 4: two segments of five points, or four with duplicateFix; with hidden
	// ends only the middle segment of four points is made.
	[Theory]
	[InlineData(3, false, false, 10)]
	[InlineData(3, false, true, 8)]
	[InlineData(4, true, false, 5)]
	[InlineData(4, true, true, 4)]
	[InlineData(3, true, false, 0)]
	public void GetSplinePointsCounts(int points, bool hiddenEnds, bool duplicateFix, int count)
	{
		var p = new Vector3[points];
		for (int i = 0; i < points; i++) p[i] = i * Vector3.right;
		Assert.Equal(count, Support.GetSplinePoints(p, 4, hiddenEnds, 0.5f, duplicateFix).Length);
	}

	[Fact]
	public void NoPointsGiveNoSplinePoints()
	{
		Assert.Null(Support.GetSplinePoints(new Vector3[0], 4, false, 0.5f, false));
	}
}
