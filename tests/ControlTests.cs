/*
 * Checks the level's keyboard controls by driving the built scene with simulated keys, clicks and
 * frames. l cycles the language, the data file name picks the starting one, r returns to the
 * attract loop, escape quits, and c swings the camera. The remaining tests cover the guitest text
 * field, GUILogo placement, CombineMeshes and Support.GetSplinePoints, each judged by what a frame
 * produced.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ControlTests
{
	[Fact]
	public void LCyclesTheLanguageAndTheSpritesFollow()
	{
		Game.Build();
		Game.StartGame();
		Game.Run(0.1f);
		// Before any key, the Dong sprite comes from language 0; the ?? reads a UI Image instead
		// when Game.Sprite gives null.
		Assert.Equal("lang0_9", Game.Sprite("Dong") ?? GameObject.Find("Dong").GetComponent<UnityEngine.UI.Image>().sprite.name);
		// One press of l switches to language 1, announced as ENG in the debug message, and the
		// IdleIntro texture changes to lang1_0 at once.
		Game.Press("l");
		Assert.Equal("New language:\nENG", Game.Find<DebugMsg>().text.text);
		Assert.Equal("lang1_0", GameObject.Find("IdleIntro").GetComponent<GUITexture>().texture.name);
		Game.Press("s");
		// Once the game reaches Stage 5 under language 1, Mayor shows lang1_13; a second l then
		// brings IdleIntro back to language 0.
		Game.WaitFor(() => GameManager.Stage == 5, 30);
		Game.Run(0.1f);
		Assert.Equal("lang1_13", Game.Sprite("Mayor"));
		Game.Press("l");
		Game.Run(0.1f);
		Assert.Equal("lang0_0", GameObject.Find("IdleIntro").GetComponent<GUITexture>().texture.name);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Theory]
	[InlineData("web_eng.unity3d", "lang1_0")]
	[InlineData("web_dan_eng.unity3d", "lang0_0")]
	public void TheDataFileNameChoosesTheStartLanguage(string src, string intro)
	{
		Game.Build();
		// srcValue is set before the first Step, so the start language comes from it:
		// web_eng.unity3d starts on lang1_0, and web_dan_eng.unity3d starts on lang0_0.
		Application.srcValue = src;
		Engine.Step();
		Game.WaitFor(() => GameObject.Find("IdleIntro").GetComponent<GUITexture>().enabled, 6);
		Assert.Equal(intro, GameObject.Find("IdleIntro").GetComponent<GUITexture>().texture.name);
	}

	[Fact]
	public void RReturnsToTheAttractLoopAndEscapeQuits()
	{
		Game.Build();
		Game.StartGame();
		// r mid-game must reset Stage to 1 and Level to 0 within 0.1 s.
		Game.Press("r");
		Game.Run(0.1f);
		Assert.Equal(1, GameManager.Stage);
		Assert.Equal(0, GameManager.Level);
		Game.Press("escape");
		Assert.True(Engine.QuitRequested);
		// escape only sets QuitRequested; the quit happens here, after which
		// Language.GetTexture(0) gives null.
		Engine.Quit();
		Assert.Null(Language.GetTexture(0));
	}

	[Fact]
	public void CSwingsTheCameraToTheFirstTargetAndBack()
	{
		Game.Build();
		Game.Run(0.5f);
		var cam = Camera.main.transform;
		Vector3 home = cam.position;
		Vector3 target = Game.Find<DEVCam>().targets[0].position;
		Game.Press("c");
		// The swing to targets[0] must end within 4.1 s; a second c sends the camera back, so it
		// is near the midpoint after 2 s and home within a further 2.1 s.
		Game.WaitFor(() => Vector3.Distance(cam.position, target) < 0.1f, 4.1f);
		Game.Run(0.5f); // c is taken again once the swing has ended
		Game.Press("c");
		Game.Run(2);
		Assert.True(Vector3.Distance(cam.position, (home + target) * 0.5f) < 0.5f);
		Game.WaitFor(() => Vector3.Distance(cam.position, home) < 0.1f, 2.1f);
	}

	[Fact]
	public void GuitestTakesAClickThenTypedTextCutAtTwentyFiveCharacters()
	{
		SceneBuilder.BuildGuiTest();
		var field = Game.Find<guitest>();
		Engine.Type("ignored");
		Engine.Step();
		Assert.Equal("", field.stringToEdit);
		// Text typed before the click at (20, 15) is dropped. After the click, text is kept, and
		// 30 x's typed after hello are cut so the field holds 25 characters: hello plus 20 x's.
		Engine.Click(20, 15);
		Engine.Type("hello");
		Engine.Step();
		Assert.Equal("hello", field.stringToEdit);
		Engine.Type(new string('x', 30));
		Engine.Step();
		Assert.Equal("hello" + new string('x', 20), field.stringToEdit);
	}

	[Fact]
	public void GuiLogoKeepsAMarginAndWithoutTextureDrawsNothing()
	{
		Game.Build();
		Engine.Step();
		var drawn = GUI.Drawn.Single(d => d.texture != null && d.texture.name == "logo");
		// The 100 by 100 logo sits 20 pixels in from the right and bottom edges; on an 800 by 600
		// screen, its rect starts at (680, 480).
		Assert.Equal(new Rect(Screen.width - 120, Screen.height - 120, 100, 100), drawn.rect);
		// With aTexture null, the next frame draws neither the logo nor a null texture and logs
		// the inspector error instead.
		Game.Find<GUILogo>().aTexture = null;
		Engine.Step();
		Assert.DoesNotContain(GUI.Drawn, d => d.texture == null || d.texture.name == "logo");
		Assert.Contains("Error: Assign a Texture in the inspector.", Engine.Logged);
	}

	[Fact]
	public void CombineMeshesMergesTheChildrenThroughTheirMatricesAndHidesThem()
	{
		Game.Build();
		Engine.Step();
		var town = Game.Find<CombineMeshes>();
		Vector3[] v = town.GetComponent<MeshFilter>().mesh.vertices;
		// The merged mesh has 6 vertices; after each child's matrix is applied, vertex 0 lies at
		// (0, 0, 1) and vertex 4 at (4, 0, 1). TownPart0 can no longer be found, while TownMesh
		// still can.
		Assert.Equal(6, v.Length);
		Assert.Equal(new Vector3(0, 0, 1), v[0]);
		Assert.Equal(new Vector3(4, 0, 1), v[4]);
		Assert.Null(GameObject.Find("TownPart0"));
		Assert.NotNull(GameObject.Find("TownMesh"));
	}

	[Fact]
	public void TheLastSplineSegmentOfALineIsEvenlySpaced()
	{
		var p = new[] { Vector3.zero, Vector3.right, 2 * Vector3.right };
		Vector3[] points = Support.GetSplinePoints(p, 4, false, 0.5f, true);
		// Three collinear points one unit apart, taken in steps of 4, must give point i at x = i ×
		// 0.25 to four decimals, so the last segment is spaced like the rest.
		for (int i = 0; i < points.Length; i++) Assert.Equal(i * 0.25f, points[i].x, 4);
	}
}
