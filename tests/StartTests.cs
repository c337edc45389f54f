/*
 * Checks the screens before play: the attract loop of title, intro and high score that repeats
 * while idle, and the key presses that start level 1. Textures are found by object name, and
 * Dong's sprite sequence is gathered through a per-step callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	static GUITexture Texture(string name) { return GameObject.Find(name).GetComponent<GUITexture>(); }

	[Fact]
	public void AttractLoopShowsTitleIntroAndHighscoreThenStartsOver()
	{
		Game.Build();
		Game.WaitFor(() => GameManager.Stage == 1, 1);
		var title = Texture("Title");
		Game.WaitFor(() => title.enabled, 3);
		// The title's starting height, used to check that it has risen more than 0.3 by the time
		// the intro shows.
		float y0 = title.transform.position.y;
		var intro = Texture("IdleIntro");
		Game.WaitFor(() => intro.enabled, 5);
		Assert.True(title.transform.position.y > y0 + 0.3f);
		Assert.Equal("lang0_0", intro.texture.name);
		Game.WaitFor(() => GameObject.Find("highscoreBG_intro") != null, 7);
		Assert.False(title.enabled);
		Game.WaitFor(() => title.enabled, 10);
		Assert.Equal(1, GameManager.Stage);
		// Each house switches its idle light every 18 to 22 seconds, so its timer stays under 20.
		Assert.All(Object.FindObjectsOfType(typeof(HouseLight)).Cast<HouseLight>(), h => Assert.InRange(h.lTime, 0, 20));
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void IntroKeysStartLevelOneWithDongTellingTheStory()
	{
		Game.Build();
		var seen = new List<string>();
		Game.StartGame(() => {
			string s = Game.Sprite("Dong");
			// A sprite is kept only when it differs from the last one kept, so frames that repeat
			// a sprite count once.
			if (s != null && (seen.Count == 0 || seen[seen.Count - 1] != s)) seen.Add(s);
		});
		Assert.Equal(3, GameManager.Stage);
		Assert.Equal(1, GameManager.Level);
		Assert.Equal(Enumerable.Range(1, 9).Select(i => "lang0_" + i), seen);
		var sign = GameObject.Find("StartSign");
		// Level 1 shows the sign texture level0.
		Assert.Equal("level0", sign.GetComponent<Renderer>().material.mainTexture.name);
		Assert.Equal(0, Engine.ExceptionCount);
	}
}
