/*
 * Runs the whole game as a stage machine driven from Update: -1 resets everything, 0 waits for
 * language textures, 1 plays an attract loop, 2 walks through the tutorial, 3 plays a level, 4
 * counts the level-end bonus, 5 is game over, and 7 takes high-score name and email entry. Many
 * public static fields (energy, consumption, CO2, Stage, Level, timeOfDay, atHome) are shared
 * state that other scripts read or write. Coroutines (Idle, StartIntro, GameOver, ScoreBonus,
 * HighScoreLoop) handle the timed steps. Each one moves the game on by setting Stage, and Update
 * reacts to the new value on the next frame.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

[Serializable()]
public class GameManager : MonoBehaviour {

	public string email_string = string.Empty;
	private bool autoWind = true;
	
	[NonSerialized]
	public static int windStrength = 1;
	
	[NonSerialized]
	public static float ECoal;
	[NonSerialized]
	private static float EPctCoal = 0.5f;
	
	[NonSerialized]
	public static float EWind;
	[NonSerialized]
	private static float EPctBio = 0.25f;

	[NonSerialized]
	public static float EBio;
	[NonSerialized]
	private static float EPctWind = 0.25f;
	
	[NonSerialized]
	public static float energy;
	[NonSerialized]
	public static float consumption;
	[NonSerialized]
	public static float CO2 = 1f;
	
	//Gauge variables
	
	//CO2 BAR
	public GUITexture CO2Gauge;
	public Color CO2barColor1;
	public Color CO2barColor2;
	//gauges
	public Transform gauge;
	public Transform gaugePlane;
	//consumption
	public Transform gaugeC;
	public Transform gaugePlaneC;
	
	//gradients
	public Texture2D gaugeColorRamp;
	float gaugeMaxHeight = 1;
	
	//time of day
	[NonSerialized]
	public static float timeOfDay = 1;
	[NonSerialized]
	private static float timeOfDayTarget = 1;
	public Transform sky;
	public Vector3 startSky;
	public Vector3 trgSky;

	//Timed events
	public float lastTime = 0;
	public float emailStartTime = 0;
	
	//Protest
	bool showGUI = true;
	UpdateClock clock;
	PlayJingles jingle;

	//Score
	public int Score = 0;
	int tempScore = 0;
	/// <summary>
	/// Last CO2 percentage sampled in Stage 4, used to size the level-end bonus.
	/// </summary>
	int RemainingCO2;
	
	float tScore;
	bool CountingScore;
	string ScoreToString;
	public GUIText scoreText;

	//Intro
	[NonSerialized]
	public static bool addButton = false;
	[NonSerialized]
	public static bool atHome = true;
	[NonSerialized]
	public static int textCounter = 0;

	//idle
	bool idleRunning = false;
	float tReturn;

	[NonSerialized]
	public static int Level = 0;
	
	/// <summary>
	/// Current stage of the state machine. Setting it to -1 forces a full reset on the next Update.
	/// </summary>
	[NonSerialized]
	public static int Stage = -1;
	/// <summary>
	/// High-score entry phase: 0 is name entry, 2 is email entry, 3 is finished.
	/// </summary>
	[NonSerialized]
	public static int hsMode = -1;

	//Art
	public Light[] lights;
	Color[] dayColors;
	public Color[] nightColors;
	Vector3 a0;
	
	//Time based events
	[NonSerialized]
	public static float gameTime = 0;
	/// <summary>
	/// Real seconds for a whole level. gameTime grows by 3 over this span, which gives three day
	/// cycles.
	/// </summary>
	public float gameDuration = 60;
	
	//Count protests
	int Protests = 0;
	bool countingDeath = false;
	
	//Level data
	//Protest map
	[NonSerialized]
	public static string EndReason;
	AnimationCurve cCurve;
	[NonSerialized]
	public static float consumptionEaseIn = 0;
	bool autoConsumption = true;
	
	public HighscoreLayout HighscoreText;
	public GUISkin skin;

	public GameObject startSign;
	public AudioClip goSound;
	public AudioClip sideClick;
	public AudioClip upClick;
	
	/// <summary>
	/// Caches the day colour of each light and the base rotation of light 2, so UpdateDaylight can
	/// blend from them. This needs at least three lights and a nightColors entry for each one.
	/// </summary>
	public void Start () {

		dayColors = new Color[lights.Length];
		for(int i = 0; i < lights.Length; i++){
			dayColors[i] = lights[i].color;
		}
		a0 = lights[2].transform.eulerAngles;
		// The editor-set gauge height becomes the full-scale value for both bars.
		gaugeMaxHeight = gauge.localScale.z;
		
		ScoreToString = "000000";
		scoreText.text = ScoreToString;

		clock = FindObjectOfType (typeof(UpdateClock)) as UpdateClock;
		jingle =  FindObjectOfType (typeof(PlayJingles)) as PlayJingles;
		
		startSky = sky.position;
		trgSky = sky.position;
		
		Title.GetComponent<GUITexture>().enabled = false;
		idleIntro.GetComponent<GUITexture>().enabled = false;
		
		
		// Replaced by LoadLevelData when Stage -1 runs on the first Update.
		cCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0, 1));
		cCurve.preWrapMode = WrapMode.ClampForever;
		cCurve.postWrapMode = WrapMode.ClampForever;
		
		HighScore.instance.Init();
		HighscoreText.Init();
		if(!Application.isEditor)
			Screen.SetResolution(1440, 900, true);
 		if(!Application.isEditor && Screen.fullScreen)
			Cursor.visible = false;
	}
	public float IDled = 0;
	
	public void Update () {
		
		
		
		// The L key cycles the language and reloads the intro texture in that language.
		if(Input.GetKeyDown("l")){
			Language.CycleLanguage();
			LoadIntroTex introload = FindObjectOfType (typeof(LoadIntroTex)) as LoadIntroTex;
			introload.LoadTex();
		}
		
		// Because the Stage == -1 block comes further down, R resets everything within this same
		// frame.
		if(Input.GetKeyDown("r")){
			Stage = -1;
		}

		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}

		if(Stage == 1){
			if(Input.GetKeyDown(KeyCode.Tab)){
				HighScore.CycleHighscores();
				HighscoreText.Populate(HighScore.GetTable(-1), -1);
			}
			if(Input.GetKeyDown(KeyCode.Alpha1)){
				HighScore.SetHighscoreIndex(0);
				HighscoreText.Populate(HighScore.GetTable(-1), -1);
			}else if(Input.GetKeyDown(KeyCode.Alpha2)){
				HighScore.SetHighscoreIndex(1);
				HighscoreText.Populate(HighScore.GetTable(-1), -1);
			}else if(Input.GetKeyDown(KeyCode.Alpha3)){
				HighScore.SetHighscoreIndex(2);
				HighscoreText.Populate(HighScore.GetTable(-1), -1);
			}else if(Input.GetKeyDown(KeyCode.Alpha4)){
				HighScore.SetHighscoreIndex(3);
				HighscoreText.Populate(HighScore.GetTable(-1), -1);
			}
			if(Input.GetKeyDown(KeyCode.Delete)){
				HighScore.ResetHighScore();
				HighscoreText.Clear();
			}
		}
		// Full reset. It leaves Stage at 0, which holds until Language reports its textures are
		// loaded.
		if(Stage == -1){
			Level = 0;
			CO2 = 1;
			textCounter = 0;
			LoadLevelData(Level);
			StopCoroutine("Idle");
			ResetTime();
			ResetMills();
			ResetScore();
			ResetScene();
			idleRunning = false;
			addButton = false;
			atHome = true;
			Stage = 0;
		}
		if(Stage == 0 && Language.areTexturesLoaded()){
			Stage = 1;
			UpdateGauge();
			IdleConCurve();
		}
		
		if(Stage == 1){
			//idleanimatoin
			UpdateGauge();
			IdleConCurve();
			// The Idle coroutine clears idleRunning when it finishes, so the attract loop starts
			// again for as long as Stage stays 1.
			if(Stage == 1 && !idleRunning){
				idleRunning = true;
				StartCoroutine("Idle");
			}
			// Space leaves the attract loop. It stops Idle, loads level 1's consumption curve and
			// starts the tutorial in Stage 2.
			if(Input.GetKeyDown("space")){
				if(!GetComponent<AudioSource>().isPlaying){
					GetComponent<AudioSource>().clip = goSound;
					GetComponent<AudioSource>().Play();
				}
				Stage = 2;
                idleRunning = false;
				Title.GetComponent<GUITexture>().enabled = false;
				idleIntro.GetComponent<GUITexture>().enabled = false;
                HighscoreLayout hiscore = FindObjectOfType (typeof(HighscoreLayout)) as HighscoreLayout;
                hiscore.Hide ();
                StopCoroutine("Idle");
                Level = 1;
                LoadLevelData(Level);
                StartCoroutine(StartIntro());
			}
		}else if( Stage == 3){
			ProduceEnergy();
			ConsumeEnergy();
			UpdateWind();
			UpdateDaytime();
			UpdateGauge();
			UpdateScore();
			
			// GameOver starts once when exactly four citizens protest and is stopped as soon as
			// the count changes. A loss therefore needs four protesters held for 7 seconds in a
			// row.
			Protests = Citizen.NoOfProtest;
			if(CO2 <= 0.0001f){
				EndReason = "CO2";
				jingle.PlaySound(2);
				Stage = 5;
			}
			//if 4 people are protesting
			if(Protests == 4){
				//start gameover
				if(!countingDeath){
					StartCoroutine("GameOver");
					countingDeath = true;
				}
			}else{
				//stop gameover
				StopCoroutine("GameOver");
				countingDeath = false;
			}
			
		}else if(Stage == 4){
			StopCoroutine("GameOver");
			UpdateScore();//progress and play animation
			
			// Input waits while ScoreBonus is still draining CO2. Levels 1 to 3 restart play in
			// Stage 3. Passing level 3 (Level becomes 4) goes on to high-score entry.
			if(Input.GetKeyDown("space") && !CountingScore){
				ResetTime();
				ResetScene();
				CO2 = 1;
				Level++;
				addButton = false;
				if(Level <= 3){
					LoadLevelData(Level);
					jingle.PlaySound(0);
					startSign.SetActiveRecursively(true);
					Stage = 3;
				}
				if(Level == 4){
					StartCoroutine (HighScoreLoop ());
				}
			}
		}else{
			// This branch covers stages 0, 2, 5 and 7.
			addButton = false;
			if( Stage == 5){
				// In Stage 5 the scene, mills and clock are reset every frame until space opens
				// high-score entry.
				ResetMills();
				ResetScene();
				ResetTime();
				
				if(Input.GetKeyDown("space")){
					StartCoroutine (HighScoreLoop ());
				}
			}
		}
	}

	/// <summary>
	/// Started by name so that Update can cancel it with StopCoroutine("GameOver") if the protest
	/// count drops.
	/// </summary>
	public IEnumerator GameOver(){
		yield return new WaitForSeconds(7);
		EndReason = "Protest";
		Stage = 5;
		jingle.PlaySound(2);
		countingDeath = false;
	}
	
	/// <summary>
	/// Sets the clock, game time and lighting back to night (timeOfDay 1) and puts the sky at its
	/// start position.
	/// </summary>
	public void ResetTime(){
		clock.Tick(0);
		gameTime = 0;
		timeOfDay = 1;
		timeOfDayTarget = 1;
		UpdateDaylight(timeOfDay);
		
		CoalEnergy.InitTime = 0;
		sky.position = startSky;
	}
	
	public void ResetScore(){
		Score = 0;
		ScoreToString = "000000";
		scoreText.text = ScoreToString;
		UpdateScore();
	}
	
	/// <summary>
	/// Repairs the mills and sets both the windmill gear and the wind strength back to 1.
	/// </summary>
	public void ResetMills(){
		Repairman rm = FindObjectOfType(typeof(Repairman)) as Repairman;
		rm.RepairMills();
		//Reset windmill state
		WindEnergy.gear = 1;
		windStrength = 1;
	}
	
	
	/// <summary>
	/// Stops any pending protest loss, hides the score table, and tells citizens and the coal
	/// plant, crane and bio plant to reset their own state.
	/// </summary>
	public void ResetScene(){
		StopCoroutine("GameOver");
		
		HighscoreText.Hide();
		
		//Reset citizens
		Citizen[] people = FindObjectsOfType(typeof(Citizen)) as Citizen[];
		foreach(Citizen p in people) p.ResetGameCharacters();
		
		GameObject cplant = GameObject.Find("CoalPlant");
		cplant.SendMessage("ResetAll");
		
		GameObject crane = GameObject.Find("Crane/Crane");
		crane.SendMessage("ResetAll");
		
		GameObject bioplant = GameObject.Find("BioPlant");
		bioplant.SendMessage("ResetAll");
	}
	
	
	/// <summary>
	/// Picks the consumption curve for a level. Key times 0 to 1 span the whole level because
	/// ConsumeEnergy evaluates it at gameTime / 3. Peak demand rises from 0.7 in level 1 to 0.85 in
	/// level 2 and 0.95 in level 3. Any other level number keeps the previous curve.
	/// </summary>
	public void LoadLevelData(int level){
		if(level == 0)
			cCurve = new AnimationCurve(
                                        new Keyframe(0, 0.4f),
                                        new Keyframe(0.1f, 0.6f),
										new Keyframe(0.2f, 0.4f),
										new Keyframe(0.3f, 0.6f),
										new Keyframe(0.4f, 0.4f),
										new Keyframe(0.5f, 0.55f),
										new Keyframe(0.6f, 0.4f),
										new Keyframe(0.7f, 0.6f),
										new Keyframe(0.8f, 0.4f),
										new Keyframe(0.9f, 0.6f),
										new Keyframe(1, 0.5f)
								    );
		if(level == 1)
			cCurve = new AnimationCurve(
                                        new Keyframe(0, 0.2f),
                                        new Keyframe(0.05f, 0.2f),
										new Keyframe(0.15f, 0.6f),
										new Keyframe(0.29f, 0.4f),
										new Keyframe(0.33f, 0.3f),
										new Keyframe(0.47f, 0.6f),
										new Keyframe(0.55f, 0.65f),
										new Keyframe(0.64f, 0.28f),
										new Keyframe(0.7f, 0.62f),
										new Keyframe(0.82f, 0.65f),
										new Keyframe(0.9f, 0.5f),
										new Keyframe(1, 0.7f)
								    );
		if(level == 2)
			cCurve = new AnimationCurve(
                                        new Keyframe(0, 0.2f),
                                        new Keyframe(0.03f, 0.25f),
										new Keyframe(0.15f, 0.75f),
										new Keyframe(0.23f, 0.76f),
										new Keyframe(0.32f, 0.3f),
										new Keyframe(0.39f, 0.3f),
										new Keyframe(0.47f, 0.82f),
										new Keyframe(0.51f, 0.79f),
										new Keyframe(0.58f, 0.4f),
										new Keyframe(0.64f, 0.34f),
										new Keyframe(0.7f, 0.65f),
										new Keyframe(0.82f, 0.85f),
										new Keyframe(0.85f, 0.65f),
										new Keyframe(0.9f, 0.4f),
										new Keyframe(1, 0.7f)
								    );
		if(level == 3)
			cCurve = new AnimationCurve(
                                        new Keyframe(0, 0.2f),
                                        new Keyframe(0.03f, 0.25f),
										new Keyframe(0.15f, 0.81f),
										new Keyframe(0.23f, 0.83f),
										new Keyframe(0.32f, 0.3f),
										new Keyframe(0.39f, 0.31f),
										new Keyframe(0.44f, 0.7f),
										new Keyframe(0.5f, 0.93f),
										new Keyframe(0.58f, 0.55f),
										new Keyframe(0.64f, 0.34f),
										new Keyframe(0.7f, 0.65f),
										new Keyframe(0.82f, 0.95f),
										new Keyframe(0.85f, 0.65f),
										new Keyframe(0.9f, 0.4f),
										new Keyframe(1, 0.7f)
								    );
	}
	
	/// <summary>
	/// Attract-mode gauge motion: consumption and energy swing by ±0.05 around 0.5, a quarter cycle
	/// apart, so the two bars take turns to lead.
	/// </summary>
	public void IdleConCurve(){
		IDled += Time.deltaTime;
		consumption = 0.5f + Mathf.Sin(IDled)/20f;
		energy = 0.5f + Mathf.Sin(IDled+Mathf.PI/2f)/20f;
	}
	public GameObject idleIntro;
	public GameObject Title;
	
	/// <summary>
	/// One pass of the attract loop: the title slides in, the intro text shows for 5 seconds, then
	/// the high-score table shows for 6 seconds. The space check here runs only on the frame the
	/// coroutine starts.
	/// </summary>
	public IEnumerator Idle(){
		
		if(Stage != 1) yield break;
		HighscoreLayout hiscore = FindObjectOfType (typeof(HighscoreLayout)) as HighscoreLayout;
		
		Title.GetComponent<GUITexture>().enabled = false;
		idleIntro.GetComponent<GUITexture>().enabled = false;
		if(Input.GetKeyDown("space")){
			Title.GetComponent<GUITexture>().enabled = false;
			idleIntro.GetComponent<GUITexture>().enabled = false;
			hiscore.Hide();
			StopCoroutine("Idle");
			yield break;
		}
		
		float tStart = 0.5f;
		float tEnd = 0.81f;
		float t = tStart;

		
		Vector3 tpos = Title.transform.position;
		tpos.y = t;
		Title.transform.position = tpos;
		
		yield return new WaitForSeconds(1);
		Title.GetComponent<GUITexture>().enabled = true;
		yield return new WaitForSeconds(1);
		float tg = tStart;

		// At 0.3 units per second the title climbs from 0.5 to 0.81 in about 1.03 seconds.
		while(tg < tEnd){
			tg += Time.deltaTime * 0.3f;
			t = tg;
			tpos = Title.transform.position;
			tpos.y = t;
			Title.transform.position = tpos;
			yield return null;
		}
		
		t = tg;
		tpos = Title.transform.position;
		tpos.y = t;
		Title.transform.position = tpos;

		yield return new WaitForSeconds(0.6f);
		idleIntro.GetComponent<GUITexture>().enabled = true;
		LoadIntroTex introload = FindObjectOfType (typeof(LoadIntroTex)) as LoadIntroTex;
		introload.LoadTex();
		yield return new WaitForSeconds(5);
		Title.GetComponent<GUITexture>().enabled = false;
		idleIntro.GetComponent<GUITexture>().enabled = false;
		
		yield return new WaitForSeconds(0.7f);
		
		//load highscores
		hiscore.Show();
		HighscoreText.Populate(HighScore.GetTable(-1), -1);
		
		yield return new WaitForSeconds(6);
		
		//unload highscores
		hiscore.Hide();
		yield return new WaitForSeconds(0.5f);
		idleRunning = false;
		
	}
	
		
	/// <summary>
	/// Steps the tutorial on through textCounter. Each step waits for its own key, and only once
	/// the main camera's CameraZoom reports done. Steps 1–4, 7 and 9 take space, step 5 takes W, A
	/// or Q, step 6 takes S, and step 8 takes any arrow. Every loop exits if Stage leaves 2.
	/// </summary>
	public IEnumerator StartIntro(){
		yield return new WaitForSeconds(0.1f);
		
		textCounter += 1;
		
		while(Stage == 2 && textCounter == 1)
		{
			if(Input.GetKeyDown("space") && (UnityEngine.Camera.main.GetComponent(typeof(CameraZoom)) as CameraZoom).done() ){
				textCounter += 1;
				GetComponent<AudioSource>().clip = goSound;
				GetComponent<AudioSource>().Play();
			}
			yield return null;
		}
		
		while(Stage == 2 && textCounter == 2) 
		{
			if(Input.GetKeyDown("space") && (UnityEngine.Camera.main.GetComponent(typeof(CameraZoom)) as CameraZoom).done()){
				textCounter += 1;
				GetComponent<AudioSource>().clip = goSound;
				GetComponent<AudioSource>().Play();
			}
			yield return null;
		}
		
		while(Stage == 2 && textCounter == 3) 
		{
			if(Input.GetKeyDown("space")  && (UnityEngine.Camera.main.GetComponent(typeof(CameraZoom)) as CameraZoom).done()){
				textCounter += 1;
				GetComponent<AudioSource>().clip = goSound;
				GetComponent<AudioSource>().Play();
			}
			yield return null;
		}
		
		while(Stage == 2 && textCounter == 4) 
		{
			if(Input.GetKeyDown("space")  && (UnityEngine.Camera.main.GetComponent(typeof(CameraZoom)) as CameraZoom).done()){
				textCounter += 1;
				GetComponent<AudioSource>().clip = goSound;
				GetComponent<AudioSource>().Play();
			}
			yield return null;
		}
		
		while(Stage == 2 && textCounter == 5) 
		{
			if(Input.GetKeyDown("w") || Input.GetKeyDown("a") || Input.GetKeyDown("q"))
			if((UnityEngine.Camera.main.GetComponent(typeof(CameraZoom)) as CameraZoom).done()){
				textCounter += 1;
				GetComponent<AudioSource>().clip = goSound;
				GetComponent<AudioSource>().Play();
			}
			yield return null;
		}
		
		while(Stage == 2 && textCounter == 6)
		{
			if(Input.GetKeyDown("s")  && (UnityEngine.Camera.main.GetComponent(typeof(CameraZoom)) as CameraZoom).done()){
				textCounter += 1;
				GetComponent<AudioSource>().clip = goSound;
				GetComponent<AudioSource>().Play();
			}
			yield return null;
		}
		
		while(Stage == 2 && textCounter == 7)
		{
			if(Input.GetKeyDown("space") && (UnityEngine.Camera.main.GetComponent(typeof(CameraZoom)) as CameraZoom).done() ){
				textCounter += 1;
				GetComponent<AudioSource>().clip = goSound;
				GetComponent<AudioSource>().Play();
			}
			yield return null;
		}
		
		while(Stage == 2 && textCounter == 8) 
		{
			if(Input.GetKeyDown(KeyCode.RightArrow) || 
				Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.UpArrow)
				|| Input.GetKeyDown(KeyCode.DownArrow)  
				|| Input.GetKeyDown("left") || Input.GetKeyDown("right") || Input.GetKeyDown("up") || Input.GetKeyDown("down"))
			if((UnityEngine.Camera.main.GetComponent(typeof(CameraZoom)) as CameraZoom).done()){
				textCounter += 1;
				GetComponent<AudioSource>().clip = goSound;
				GetComponent<AudioSource>().Play();
			}
			yield return null;
		}
		
		while(Stage == 2 && textCounter == 9) 
		{
			if(Input.GetKeyDown("space")  && (UnityEngine.Camera.main.GetComponent(typeof(CameraZoom)) as CameraZoom).done()){
				textCounter += 1;
				GetComponent<AudioSource>().clip = goSound;
				GetComponent<AudioSource>().Play();
			}
			yield return null;
		}
		
		// Play begins only when all nine steps are finished. A reset during the tutorial leaves
		// textCounter at 0, so nothing happens here.
		if(textCounter == 10){
			jingle.PlaySound(0);
			startSign.SetActiveRecursively(true);
			textCounter = 0;
			Stage = 3;
			
		}
	}
	
	/// <summary>
	/// Keeps only the first 30 characters of the input and drops every character that is not an
	/// ASCII letter, a digit, '.' or '@'.
	/// </summary>
	public string removeSpecialChars(string strVal) 
	{
		string returnVal = string.Empty;
		string validCharset = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ.@0123456789";
		for (int i = 0; i < Mathf.Min(strVal.Length, 30); i++) {
			char c = strVal[i];
			for(int j = 0; j < validCharset.Length; j++){ 
				if(validCharset[j] == c)
					returnVal += c;
			}
		}
		return returnVal;
	}
	
	public string validate_email(string strVal)
	{
		string returnVal = string.Empty;
		bool letterAfterPeriod = false;
		bool periodAfterAt = false;
		bool atSignHappened = false;
		
		for (int i = 0; i < strVal.Length; i++) {
			char c = strVal[i];
			if(c == '@'){
				if(atSignHappened && !periodAfterAt){
					returnVal += c;
					periodAfterAt = true;
					letterAfterPeriod = false;
				}
			}else if(c == '.'){
				if(letterAfterPeriod){
					returnVal += c;
					letterAfterPeriod = false;
					atSignHappened = false;
				}
			}else{
				letterAfterPeriod = true;
				atSignHappened = true;
				returnVal += c;
			}
		}
		return returnVal;
	}
	
	
	/// <summary>
	/// Stage 7 stops Update's gameplay branches while this runs. The stored value is Score×10, to
	/// match the trailing "0" the score display adds.
	/// </summary>
	public IEnumerator HighScoreLoop(){
		Stage = 7;
		yield return new WaitForSeconds(0.5f);
		int place = HighScore.instance.Add(Score*10);
		HighscoreText.Populate(HighScore.GetTable(place), place);
		
		
		int select = 0;
		int keyboard = 0;
		char[] sname = new char[10];
		string user = string.Empty;
		
		emailStartTime = Time.time;
		
		
		// A place of -1 means the score did not make the table, so name entry is skipped and the
		// name becomes "Unknown".
		if(place != -1){
			hsMode = 0;
		}else{
			hsMode = 2;
		}
		
		//name entry with arrows
		if(hsMode == 2){
			HighscoreText.Hide();
			user = "Unknown";
		}else{
			HighscoreText.ShowFirst();
			lastTime = Time.time;
			yield return null;
			string chars = "abcdefghijklmnopqrstuvwxyz_0123456789";
			while(Stage == 7 && hsMode == 0){
				if(place >= 0){
					// Left and right move the cursor over the 10 name slots. Up and down cycle the
					// character through the 37-character set, wrapping at both ends.
					if(Input.GetKeyDown(KeyCode.RightArrow) && select < sname.Length - 1){
						select += 1;
						GetComponent<AudioSource>().clip = upClick;
						GetComponent<AudioSource>().Play();
						lastTime = Time.time;
					} 
					else if(Input.GetKeyDown(KeyCode.LeftArrow) && select > 0){
						select -= 1;
						GetComponent<AudioSource>().clip = upClick;
						GetComponent<AudioSource>().Play();
						lastTime = Time.time;
					}
					else if(Input.GetKeyDown(KeyCode.UpArrow)){
						keyboard += 1;
						if(keyboard >= chars.Length) keyboard = 0;
						GetComponent<AudioSource>().clip = upClick;
						GetComponent<AudioSource>().Play();
						lastTime = Time.time;
					}else if(Input.GetKeyDown(KeyCode.DownArrow)){
						keyboard -= 1;
						if(keyboard < 0) keyboard = chars.Length-1;
						GetComponent<AudioSource>().clip = upClick;
						GetComponent<AudioSource>().Play();
						lastTime = Time.time;
					}
					// The current slot is written every frame. Moving right copies the current
					// character into the new slot, so every slot from 0 to select is always
					// filled.
					sname[select] = chars[keyboard];
					// Space, or 60 seconds with no arrow key pressed, ends name entry and stamps
					// emailStartTime for OnGUI's one-second guard.
					if(Input.GetKeyDown("space") || Time.time - lastTime > 60.0f ){
						emailStartTime = Time.time;
						hsMode = 2;
						GetComponent<AudioSource>().clip = sideClick;
						GetComponent<AudioSource>().Play();
						
					}
					user = (new String(sname)).Substring(0,select+1);
					HighscoreText.Write(HighScore.GetTable(place), place, user);
				}
				yield return null;
			}
		}
		
		//email entry after name
		print("Highscore email begin here");
		email_string = string.Empty;
		HighscoreText.Hide();
		Debug.Log("HighScore.instance.offeremail: " + HighScore.instance.offeremail);
		if(HighScore.instance.offeremail == 1){
			Debug.Log("Awaiting input");
			Debug.Log("Stage: " + Stage);
			Debug.Log("hsMode: " + hsMode);
			lastTime = Time.time;
			HighscoreText.ShowSecond();
			// OnGUI runs the email field. Typing does not refresh lastTime, so this timeout counts
			// 60 seconds from when the field appears.
			while(Stage == 7 && hsMode == 2){
				if(Time.time - lastTime > 60.0f){
					Debug.Log("exiting email submission via timeout");
					hsMode = 3;
					GetComponent<AudioSource>().clip = sideClick;
					GetComponent<AudioSource>().Play();
				}
				yield return null;
			}
			
		}else{
			print("no email requested");
			email_string = "Unknown email";
			hsMode = 3;
		}
		
		
		print("place:" + place);
		
		print("Score:" + Score);
		print("sname:" + user);
		print("email:" + email_string);
		HighScore.SetName(place, user);
		HighScore.instance.Save(Score*10, user);
		hsMode = 3;
		
		HighscoreText.Hide();
		
		print("email pickup end");
		tReturn = 0;
		HighscoreText.Hide();
		// Going back to Stage -1 resets the game and returns to the attract loop.
		Stage = -1;
		
	}
	
	// only used when asking for email
	public void OnGUI(){
		// Runs only during email entry. The text is filtered again on every GUI pass, and a click
		// plays whenever the filtered text changes.
		if(Stage == 7 && hsMode == 2){
			GUI.SetNextControlName ("EmailField");
			email_string = GUI.TextField(new Rect (Screen.width/2 - 150, Screen.height/2 - 20, 300, 30), email_string, skin.textField);
			email_string = validate_email(removeSpecialChars(email_string));
			if(last != email_string){
				last = email_string;
				GetComponent<AudioSource>().clip = upClick;
				GetComponent<AudioSource>().Play();
			}
			// Focus is forced back each pass so that keystrokes always reach the field.
			if(GUI.GetNameOfFocusedControl() != "EmailField")
				GUI.FocusControl("EmailField");
			// Return and Escape are ignored for one second after emailStartTime.
			if(!(emailStartTime+1.0f >= Time.time))
				if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
				{
					Debug.Log("exiting email submission");
					hsMode = 3;
					GetComponent<AudioSource>().clip = sideClick;
					GetComponent<AudioSource>().Play();
				}
				
		}
	}
	
	public string last;

	
	public float t = 0;
	public float tc = 5;
	/// <summary>
	/// Bar heights scale linearly with energy and consumption, with a floor of 0.01. The glow
	/// colour is sampled from the ramp at (energy − consumption + 1) / 2, so a balanced grid reads
	/// 0.5. For example, energy 0.7 against consumption 0.5 gives 0.6. Values are floored at 0.1.
	/// </summary>
	public void UpdateGauge(){
		if(gauge)
			if(gaugeMaxHeight != 0)
			gauge.localScale = new Vector3(1, 1, Mathf.Lerp(0.01f, gaugeMaxHeight, energy));
		gaugeC.localScale = new Vector3(1, 1, Mathf.Lerp(0.01f, gaugeMaxHeight, consumption));
		
		float tempheight = Mathf.Max(0.1f, ( energy - consumption + 1 ) * 0.5f);
		Color value = gaugeColorRamp.GetPixelBilinear(0.5f, tempheight);
		gaugePlane.GetComponent<Renderer>().material.SetColor("_Emission", value);
		
		//CO2gauge
		CO2Gauge.pixelInset = new Rect(-134.72f , CO2Gauge.pixelInset.y, CO2*265.7833f, 26.16461f );

		// Below about 20% CO2 the bar blinks. sin(Time.time × 15) changes sign about every 0.21
		// seconds.
		if(CO2 < 0.202f){
			CO2Gauge.gameObject.active = (Mathf.Sin(Time.time * 15) > 0);
		}else{
			CO2Gauge.gameObject.active = true;		
		}
		
	}
	/// <summary>
	/// Every tc seconds the wind changes by -1, 0 or +1 (Random.Range's int upper bound is
	/// exclusive). From calm, all three outcomes end at 1. Values of -1 and 4 fold back to 1 and 2.
	/// Calm lasts 4–6 seconds and other levels last 8–13 seconds.
	/// </summary>
	public void UpdateWind(){
		if(autoWind){
			t += Time.deltaTime;
			
			if(t > tc){
				int c = UnityEngine.Random.Range(-1,2);
				if(windStrength == 0)
					if(c == 0) c = 1;
				windStrength += c;
				if(windStrength == 0) tc = UnityEngine.Random.Range(4f,6f);
				else tc = UnityEngine.Random.Range(8f,13f);
				if(windStrength < 0) windStrength = 1;
				if(windStrength > 3) windStrength = 2;
				t = 0;
			}
		}
	}
	
	/// <summary>
	/// Runs every 0.3 seconds. In play, each tick adds up to 20 points for low Citizen.eFactor,
	/// plus 3·EWind² for wind and ceil(EBio)·2 for bio. For example, eFactor 0.05, EWind 1 and EBio
	/// 0.3 add 15 + 3 + 2 = 20 points.
	/// </summary>
	public void UpdateScore(){
		tScore += Time.deltaTime;
		if(tScore >= 0.3f){
			if(Stage == 3){
				//score for consumption
				int maxconsscore = 20;
				int consScore = (int)Mathf.Abs(Citizen.eFactor*100);
				int consScore2 = Mathf.Clamp(consScore, 0, maxconsscore);
				int actualConsScore = maxconsscore - consScore2;
				
				//score for renewables
				int renewScore = (int)(3*EWind*EWind);
				int bioConsScore = (int)(Mathf.Ceil(EBio)*2);
				
				Score +=  actualConsScore + renewScore + bioConsScore;
				
			}
			// During the bonus, each CO2 percentage point used up adds 15 to the score from the
			// end of play. With 40% left, 60 × 15 = 900 is added. Once CO2 falls to 0.1, the last
			// sample taken above it sets the final bonus.
			if(Stage == 4){
				if(CO2 > 0.1f){
					RemainingCO2 = (int) (CO2*100);
					Score = tempScore + (100-RemainingCO2)*15;
				}
			}
			if(Stage == 4 && CO2 <= 0){
				Score = tempScore + (100-RemainingCO2)*15;
				addButton = true;
				
			}
			
			
			// Pads the score to five digits and adds a trailing "0", so 123 shows as "001230".
			// Scores of six or more digits get no padding, because concatenating a null string
			// adds nothing.
			string s = string.Empty + Score;
			int l = s.Length;

			string zeroes = null;
			if(l == 0 ) zeroes = "00000";
			if(l == 1 ) zeroes = "0000";
			if(l == 2 ) zeroes = "000";
			if(l == 3 ) zeroes = "00";
			if(l == 4 ) zeroes = "0";

			ScoreToString = zeroes + Score + "0";
			scoreText.text = ScoreToString;
			tScore = 0;
		}
	}
	
	
	/// <summary>
	/// After a 3-second pause, drains CO2 at 0.45 per second (a full bar takes about 2.2 seconds)
	/// while UpdateScore turns the drained amount into bonus points. It bails out if the stage has
	/// changed during the pause.
	/// </summary>
	public IEnumerator ScoreBonus(){
		CountingScore = true;
		yield return new WaitForSeconds(3);
		if(Stage != 4) yield break;
		jingle.PlaySound(1);
		while(CO2 > 0){
			CO2 -= Time.deltaTime*0.45f;
			CO2Gauge.pixelInset = new Rect(-134.72f , CO2Gauge.pixelInset.y, CO2*265.7833f, 26.16461f );
			yield return null;
		}
		CO2 = 0;
		CO2Gauge.pixelInset = new Rect(-186f , CO2Gauge.pixelInset.y, CO2*384, 36f );
		CountingScore = false;
	}
	
	
	public void UpdateDaytime(){
		// difficulty
		gameTime += Time.deltaTime * 3/gameDuration;
		float repeatTime = Mathf.Repeat(gameTime, 1);
		// Lighting targets day between 0.02 and 0.77 of each cycle and night otherwise. The clock
		// ticks once on each switch.
		int target = (repeatTime > 0.02f && repeatTime < 0.77f) ? 0 : 1;
		if(target != timeOfDayTarget){
			clock.Tick(1);
			timeOfDayTarget = target;
		}
		timeOfDay = Mathf.Lerp ( timeOfDay, timeOfDayTarget, Time.deltaTime * 0.5f);
		

		// The sky eases toward a raised position early in each cycle and a lowered one near the
		// end.
		if(repeatTime > 0.01f && repeatTime < 0.2f)trgSky = new Vector3(6.340618f,-11.3399f, -31.91884f);
		if(repeatTime > 0.74f)trgSky = new Vector3(6.340618f, -19.56024f, -31.91884f);
		
		
		Vector3 currentSky = Vector3.Lerp(sky.position, trgSky, Time.deltaTime * 2);
		sky.position = currentSky;
		// Citizens are sent to work once in the 0.1–0.55 window and sent home once after 0.55.
		// atHome stops the calls from repeating every frame.
		if(atHome){
			if((repeatTime > 0.1f && repeatTime < 0.55f) && atHome){
				atHome = false;
				Citizen[] people = FindObjectsOfType(typeof(Citizen)) as Citizen[];
				foreach(Citizen p in people) p.GoToWork();
			}
		}else{
			if(repeatTime > 0.55f && !atHome){
				atHome = true;
				Citizen[] people = FindObjectsOfType(typeof(Citizen)) as Citizen[];
				foreach(Citizen p in people) p.GoHome();
			}
		}
		
		// artistic/moodlighting
		UpdateDaylight(timeOfDay);
		
		//end game
		if(gameTime >= 3){
			ResetScene();
			ResetMills();
			Stage = 4;
			
			tempScore = Score;
			StartCoroutine(ScoreBonus());
		}
	}
	
	public void UpdateDaylight(float _t){
		for(int i = 0; i < lights.Length; i++){
			lights[i].color = Color.Lerp(dayColors[i], nightColors[i], _t);
		}
		// Light 2 also swings up to 50 degrees around the vertical axis from its start rotation as
		// night deepens.
		lights[2].transform.eulerAngles = a0 + Vector3.up*_t*50;
	}

	void ProduceEnergy(){
		// Total output is 50% coal, 25% bio and 25% wind.
		energy = ECoal*EPctCoal + EBio*EPctBio + EWind*EPctWind;
	
		// Holding space drains the CO2 budget at 1/17.5 per second, so a full bar lasts 17.5
		// seconds of holding.
		CO2 -= (Input.GetKey("space")) ? Time.deltaTime / 17.5f: 0;
		CO2 = Mathf.Clamp01(CO2);
	}
	void ConsumeEnergy(){ 
		// Demand follows the level curve across the whole game time.
		consumption = cCurve.Evaluate(gameTime / 3);
		if(autoConsumption){
			float consumptionEaseInTime = 0.5f;
			// consumptionEaseIn ramps linearly from 0 to 1 over the first 0.5 units of gameTime,
			// which is 10 seconds with the default 60-second duration.
			consumptionEaseIn = Mathf.Min(gameTime, consumptionEaseInTime)/consumptionEaseInTime;
		}
		
	}
}
