/*
 * Builds the game's scene in code. Each Build method makes objects with fixed names, positions,
 * tags and layers, adds the behaviours, and fills their fields with other objects, blank 1x1
 * textures and clips of set lengths. Both public builders call Prepare first, which clears Engine,
 * resets GameManager.Stage and seeds Random, so Random gives the same numbers on every run. Small
 * helpers make each object and hang a component, renderer or sound on it, and prefab templates are
 * finished before Engine.MakePrefab registers them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as the engine's scene file would: every behaviour of the
/// scripts with the objects, names, tags and layers that it reads. Art is blank.
/// </summary>
public static class SceneBuilder
{
	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent, e.g.
	/// BeltEnd at local z 4 under CoalPlant at (-10, 0, 10) lands at world (-10, 0, 14).
	/// </summary>
	static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Every call makes a new object, even for a repeated name: the root and the crane below it are
	/// both named Crane.
	/// </summary>
	static T Make<T>(string name, float x = 0, float y = 0, float z = 0, Transform parent = null) where T : Component
	{
		return Obj(name, x, y, z, parent).AddComponent<T>();
	}

	static Texture2D Tex(string name) { return new Texture2D(1, 1) { name = name }; }
	/// <summary>
	/// Names are numbered from 0, e.g. Texs("clock", 7) gives clock0 to clock6.
	/// </summary>
	static Texture2D[] Texs(string name, int count) { return Enumerable.Range(0, count).Select(i => Tex(name + i)).ToArray(); }

	/// <summary>
	/// The clip is new on each call and defaults to one second; nothing here starts it playing.
	/// </summary>
	static AudioSource Sound(GameObject g, string clip, float length = 1)
	{
		var source = g.AddComponent<AudioSource>();
		source.clip = new AudioClip(clip, length);
		return source;
	}

	/// <summary>
	/// Returns the transform, which many fields here take directly; the others reach the object
	/// through .gameObject.
	/// </summary>
	static Transform Shown(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
	{
		return Make<MeshRenderer>(name, x, y, z, parent).transform;
	}

	static GUITexture Panel(string name, string texture)
	{
		var t = Make<GUITexture>(name);
		t.texture = Tex(texture);
		return t;
	}

	/// <summary>
	/// Engine.Clear comes before anything is made, Stage is set to -1 before any GameManager
	/// exists, and seed 13 fixes every later Random call.
	/// </summary>
	static void Prepare()
	{
		Engine.Clear();
		GameManager.Stage = -1;
		UnityEngine.Random.InitState(13);
	}

	/// <summary>The one-object scene of 002_part.</summary>
	public static void BuildGuiTest()
	{
		Prepare();
		Make<guitest>("GUITest");
	}

	/// <summary>The game: screen and control, the plants, the crane, the turbines and the town.</summary>
	public static void BuildGame()
	{
		Prepare();
		BuildScreen();
		BuildCoalPlant();
		BuildBioPlantAndCrane();
		BuildWind();
		BuildTown();
	}

	static void BuildScreen()
	{
		var debug = Make<DebugMsg>("DebugMsg");
		debug.text = debug.gameObject.AddComponent<GUIText>();
		Make<Language>("Language");
		Make<HighScore>("HighScore").offeremail = 1;

		var layout = Make<HighscoreLayout>("Highscore");
		layout.font = new Font { name = "font" };
		layout.fontMat = new Material { name = "fontMat" };
		// The three backgrounds are children of the layout, and each gets TextureNumber 15 plus
		// its index: highscoreBG 15, highscoreBG_intro 16, highscoreBG_email 17.
		string[] backgrounds = { "highscoreBG", "highscoreBG_intro", "highscoreBG_email" };
		for (int i = 0; i < backgrounds.Length; i++) {
			var bg = Make<GUITexture>(backgrounds[i], 0, 0, 0, layout.transform);
			bg.gameObject.AddComponent<LoadHiscoreTex>().TextureNumber = 15 + i;
		}
		Make<GUIText>("email", 0, 0, 0, layout.transform).text = "e-mail";
		Make<GUIText>("limit", 0, 0, 0, layout.transform).text = "max 30";

		var clock = Make<UpdateClock>("Clock");
		clock.gameObject.AddComponent<GUITexture>();
		clock.tex = Texs("clock", 7);
		var jingles = Make<PlayJingles>("Jingles");
		Sound(jingles.gameObject, "none");
		// The jingles object's own source holds a clip named none; the clips to play live in
		// jingles, lasting 2, 2 and 3 seconds.
		jingles.jingles = new[] { new AudioClip("jingleStart", 2), new AudioClip("jingleBonus", 2), new AudioClip("jingleEnd", 3) };
		Panel("AddButton", "addButton").gameObject.AddComponent<AddButton>();
		Panel("DaytimePointer", "clockFace").gameObject.AddComponent<DaytimePointer>().pointerTex = Tex("pointer");
		Make<DongCharacter>("Dong").gameObject.AddComponent<Image>();
		Make<MayorScript>("Mayor").gameObject.AddComponent<Image>();
		Make<GUILogo>("Logo").aTexture = Tex("logo");

		var cam = Make<Camera>("Main Camera", 0, 10, -20);
		// The tag is what lets Camera.main, and so the camera line of Program.Screen, find this
		// camera.
		cam.tag = "MainCamera";
		var zoom = cam.gameObject.AddComponent<CameraZoom>();
		zoom.@base = Obj("CameraBase", 0, 10, -20).transform;
		zoom.blendSpeed = 0.1f;
		// Index 0 stays null. Points 1 to 10 stand at y 6, z -8 with x taken from xs, e.g. Focus5
		// at (20, 6, -8), so xs[0] is never read.
		zoom.focuspoints = new Transform[11];
		float[] xs = { 0, -8, 8, -8, 8, 20, 20, -10, 0, 0, 0 };
		for (int i = 1; i < 11; i++) zoom.focuspoints[i] = Obj("Focus" + i, xs[i], 6, -8).transform;
		var dev = cam.gameObject.AddComponent<DEVCam>();
		dev.targets = new[] { Obj("DevTarget1", 0, 30, -5).transform, Obj("DevTarget2", 30, 5, 0).transform };
		dev.cam = cam.transform;

		var title = Panel("Title", "title");
		title.gameObject.AddComponent<TitelScript>();
		var intro = Make<GUITexture>("IdleIntro");
		intro.gameObject.AddComponent<LoadIntroTex>();

		var sign = Shown("StartSign", 4.9f, -6.4f, 3).gameObject;
		sign.AddComponent<StartSign>().textures = Texs("level", 3);
		sign.active = false;

		var gm = Make<GameManager>("GameManager");
		Sound(gm.gameObject, "go");
		gm.lights = new[] { Make<Light>("Sun"), Make<Light>("Fill"), Make<Light>("Moon") };
		gm.nightColors = new[] { new Color(0.1f, 0.1f, 0.3f), new Color(0.05f, 0.05f, 0.2f), new Color(0.2f, 0.2f, 0.4f) };
		gm.gauge = Obj("Gauge").transform;
		gm.gauge.localScale = new Vector3(1, 1, 2);
		gm.gaugeC = Obj("GaugeC").transform;
		gm.gaugeC.localScale = new Vector3(1, 1, 2);
		gm.gaugePlane = Shown("GaugePlane");
		gm.gaugePlaneC = Shown("GaugePlaneC");
		// One pixel wide and 16 tall: row y gets Lerp(red, green, y / 15), so row 0 is red, row 15
		// is green, and row 5 is one third of the way.
		gm.gaugeColorRamp = new Texture2D(1, 16) { name = "ramp" };
		for (int y = 0; y < 16; y++) gm.gaugeColorRamp.SetPixel(0, y, Color.Lerp(Color.red, Color.green, y / 15f));
		gm.CO2Gauge = Panel("CO2Gauge", "co2bar");
		gm.CO2Gauge.pixelInset = new Rect(-134.72f, -13, 265.7833f, 26.16461f);
		gm.sky = Obj("Sky", 6.340618f, -19.56024f, -31.91884f).transform;
		gm.scoreText = Make<GUIText>("Score");
		gm.HighscoreText = layout;
		gm.skin = new GUISkin { name = "skin" };
		gm.startSign = sign;
		// goSound is its own clip, apart from the one on GameManager's source, though both are
		// named go and last one second.
		gm.goSound = new AudioClip("go", 1);
		gm.sideClick = new AudioClip("sideClick", 0.2f);
		gm.upClick = new AudioClip("upClick", 0.2f);
		gm.Title = title.gameObject;
		gm.idleIntro = intro.gameObject;
	}

	/// <summary>
	/// Each fire is its own object with a Flames child renderer and two textures named after it,
	/// e.g. CoalFireA and CoalFireB.
	/// </summary>
	static FireAnimator Fire(string name, float x, float z)
	{
		var fire = Make<FireAnimator>(name, x, 0, z);
		Shown(name + "Flames", 0, 0, 0, fire.transform);
		fire.fireTextures = new Texture[] { Tex(name + "A"), Tex(name + "B") };
		fire.changeDelay = 0.15f;
		return fire;
	}

	static void BuildCoalPlant()
	{
		var coal = Make<CoalEnergy>("CoalPlant", -10, 0, 10);
		Sound(coal.gameObject, "coalBurn", 2);
		coal.target = Obj("BeltEnd", 0, 0, 4, coal.transform).transform;
		coal.coalPrefab = Shown("CoalPile");
		Engine.MakePrefab(coal.coalPrefab.gameObject);
		coal.coalPhysicsPrefab = Shown("CoalChunk");
		// CoalDebris is added before MakePrefab, so the chunk template is complete when it is
		// registered.
		coal.coalPhysicsPrefab.gameObject.AddComponent<CoalDebris>();
		Engine.MakePrefab(coal.coalPhysicsPrefab.gameObject);
		coal.coalParticles = Make<ParticleEmitter>("CoalParticles", -10, 0, 14);
		coal.fire = Fire("CoalFire", -10, 16);
		var fire = Shown("CoalFireSprite", -10, 1, 16).gameObject.AddComponent<Fire>();
		fire.fire1 = Tex("fire1");
		fire.fire2 = Tex("fire2");
	}

	// The crane runs along z from the plant's drop end (z 0) to the pickup end (z 10); its arm
	// reaches along -x over the three spawn points (x 0, -2, -4).
	static void BuildBioPlantAndCrane()
	{
		var bio = Make<BioEnergy>("BioPlant", 0, 0, -2);
		Sound(bio.gameObject, "none");
		var truck = Make<Animation>("Truck", 1000, 10000, 1000);
		// The clip and its state share the name Take 001; as the first clip added, it also becomes
		// truck.clip.
		truck.AddClip(new AnimationClip { name = "Take 001", length = 2 }, "Take 001");
		bio.truck = truck.transform;
		bio.truckBioMass = Shown("TruckBioMass", 0, 1, 0, truck.transform);
		bio.truckSound1 = new AudioClip("truck1", 1.5f);
		bio.truckSound2 = new AudioClip("truck2", 2);
		bio.truckPfff = new AudioClip("pfff", 0.5f);
		// The biomass template is a parent with the block as child. Only the block carries the
		// BioMass tag, layer 1 and a 0.6 box, so tag searches and raycasts find the block, not the
		// parent. A raycast needs bit 1 << 1 = 2 set in its mask to hit it.
		var biomass = Obj("BioMass");
		var block = Shown("BioMassBlock", 0, 0.3f, 0, biomass.transform).gameObject;
		block.tag = "BioMass";
		block.layer = 1;
		block.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
		Engine.MakePrefab(biomass);
		bio.biomassPrefab = biomass.transform;
		bio.endPos = Obj("BurnEnd", 0, 0, -5).transform;
		bio.fire = Fire("BioFire", 0, -6);
		bio.spawnRoot = Obj("SpawnPoints", 0, 0, 10).transform;
		for (int i = 0; i < 3; i++) Obj("Spawn" + i, -2 * i, 0, 0, bio.spawnRoot);

		var root = Obj("Crane");
		// The crane starts at local (0, 3, 5) under its root: midway along z between CraneDropEnd
		// at z 0 and CranePickupEnd at z 10, and at their height 3.
		var crane = Make<Crane>("Crane", 0, 3, 5, root.transform);
		Sound(crane.gameObject, "craneMotor");
		crane.armUpper = Obj("ArmUpper", 0, 0, 0, crane.transform).transform;
		crane.armLower = Obj("ArmLower", 0, 0, 0, crane.armUpper).transform;
		// The claw hangs 1.7 below ArmLower, two levels under the crane, so moving either arm
		// moves the claw.
		var claw = Make<LineRenderer>("Claw", 0, -1.7f, 0, crane.armLower);
		crane.claw = claw.transform;
		claw.gameObject.AddComponent<CraneTrigger>().script = crane;
		// With isTrigger set, Physics.SendTriggers calls OnTriggerEnter on this object's
		// behaviours, CraneTrigger included, on the frame its 0.4 box starts to overlap another
		// box such as a biomass block.
		var trigger = claw.gameObject.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(0.4f, 0.4f, 0.4f);
		Sound(claw.gameObject, "grab", 0.3f);
		crane.powerplant = bio;
		crane.rootLimit1 = Obj("CraneDropEnd", 0, 3, 0).transform;
		crane.rootLimit2 = Obj("CranePickupEnd", 0, 3, 10).transform;
		crane.audioDrop = Sound(Obj("CraneDrop"), "drop", 0.5f);
		crane.audioBlock = Sound(Obj("CraneBlock"), "block", 0.5f);
	}

	static void BuildWind()
	{
		var mills = new WindEnergy[3];
		for (int i = 0; i < 3; i++) {
			// Turbine1 to Turbine3 stand at x 20, 24 and 28, z 30.
			var mill = mills[i] = Make<WindEnergy>("Turbine" + (i + 1), 20 + 4 * i, 0, 30);
			Sound(mill.gameObject, "break", 1);
			mill.rotor = Obj("Rotor", 0, 5, 0, mill.transform).transform;
			mill.stripes = Shown("Stripes", 0, 5, 0, mill.transform);
			mill.stripesTex = Texs("stripes", 3);
			mill.swoosh = Sound(Obj("Swoosh", 0, 5, 0, mill.transform), "swoosh", 0.8f);
			// Icon i+1 is tied to turbine i+1 and gear i+1, e.g. GearIcon2 to Turbine2 with gear
			// 2.
			var icon = Shown("GearIcon" + (i + 1)).gameObject.AddComponent<gearicon>();
			icon.targetGear = i + 1;
			icon.vindmoelle = mill;
		}
		// The broken icon is tied to the first turbine only, while the boat below gets all three.
		Shown("BrokenIcon").gameObject.AddComponent<bd>().vindmoelle = mills[0];
		var boat = Make<Repairman>("Boat", 30, 0, 20);
		Sound(boat.gameObject, "boatEngine", 10);
		boat.vindmoelle1 = mills[0];
		boat.vindmoelle2 = mills[1];
		boat.vindmoelle3 = mills[2];
		boat.RepairTarg = Obj("RepairPoint", 24, 0, 27).transform;
		boat.LeaveTarg = Obj("LeavePoint", 34, 0, 14).transform;
		boat.repairSound = Sound(Obj("RepairSound"), "hammer", 5);
		Make<TreeWind>("Tree", 5, 0, 5);
		Make<WindBag>("WindBag", 15, 3, 25);
		Sound(Obj("WindSound"), "wind", 10).gameObject.AddComponent<WindSound>();
		Sound(Obj("WindUpDown"), "windUp", 2).gameObject.AddComponent<WindUpDown>();
		Sound(Obj("AmbienceDay"), "day", 10).gameObject.AddComponent<AmbienceDay>();
		Sound(Obj("AmbienceNight"), "night", 10).gameObject.AddComponent<AmbienceNight>();
	}

	static void BuildTown()
	{
		var rally = Obj("RallyPoint", 20, 0, 0).transform;
		// Citizen n gets home (9+n, 0, -5) and work (9+n, 0, 5), e.g. Citizen3 at x 12; all four
		// share one rally point at (20, 0, 0).
		for (int i = 0; i < 4; i++) {
			string n = (i + 1).ToString();
			var citizen = Shown("Citizen" + n).gameObject.AddComponent<Citizen>();
			Sound(citizen.gameObject, "yell", 0.5f);
			citizen.hjem = Obj("Home" + n, 10 + i, 0, -5).transform;
			citizen.arbejde = Obj("Work" + n, 10 + i, 0, 5).transform;
			citizen.rallyPoint = rally;
			citizen.angryOne = Shown("Angry" + n);
			citizen.icon = Shown("ProtestIcon" + n);
			citizen.ActivityHome = Shown("ActivityHome" + n, 10 + i, 1, -5).gameObject;
			citizen.ActivityHome.AddComponent<ActivityIcon>().textures = Texs("homeActivity", 2);
			citizen.ActivityWork = Shown("ActivityWork" + n, 10 + i, 1, 5).gameObject;
			citizen.ActivityWork.AddComponent<ActivityIcon>().textures = Texs("workActivity", 2);
			citizen.satisfactionLimit = 0.1f;
			citizen.walkSpeed = 2;
		}
		var dong = Shown("Dongman").gameObject.AddComponent<Dongman>();
		dong.hjem = Obj("DongHome", -10, 0, -5).transform;
		dong.rallyPoint = Obj("DongRally", -15, 0, 0).transform;
		dong.icon = Shown("DongIcon");

		for (int i = 0; i < 3; i++) Shown("House" + i, 8 + 2 * i, 1, -6).gameObject.AddComponent<HouseLight>();
		Make<RandomLights>("Windows").windows = Enumerable.Range(0, 4).Select(i => Shown("Window" + i, 8 + i, 2, -6)).ToArray();
		Shown("TownClock").gameObject.AddComponent<TownClock>();
		Shown("CoalIcon").gameObject.AddComponent<coalicon>();
		Shown("BioIcon").gameObject.AddComponent<bioIcon>();
		Shown("LevelShow").gameObject.AddComponent<LevelShow>().textures = Texs("levelShow", 3);
		foreach (string net in new[] { "plant", "mill", "city", "section" })
			Shown("Grid_" + net).gameObject.AddComponent<ElectricGrid>().netType = net;
		Shown("ConveyorBio").gameObject.AddComponent<conveyor_bio>();
		Shown("ConveyorCoal").gameObject.AddComponent<conveyor_coal>();
		Make<ConveyorKnob_bio>("KnobBio");
		Make<ConveyorKnob_coal>("KnobCoal");
		Make<Waves>("Waves").wave = Shown("Wave");

		// TownMesh starts with an empty shared mesh, so Program.Screen prints 0 vertices until
		// that mesh changes. Its two children have three vertices each, six in all, at local x 0
		// and 3.
		var town = Make<CombineMeshes>("TownMesh");
		town.gameObject.AddComponent<MeshRenderer>();
		town.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "empty" };
		for (int i = 0; i < 2; i++) {
			var part = Make<MeshFilter>("TownPart" + i, 3 * i, 0, 1, town.transform);
			part.gameObject.AddComponent<MeshRenderer>();
			part.sharedMesh = new Mesh { name = "part" + i, vertices = new[] { Vector3.zero, Vector3.right, Vector3.up } };
		}
		Make<DrawHandle>("Handle");
		Make<ToDoScript>("ToDo");
	}
}
