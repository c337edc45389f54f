/*
 * Holds the current language and its 18 sprites, loaded from Resources by language number and
 * index. Start picks English or Danish when Application.srcValue contains that code, with Danish
 * winning if both appear. Static calls go through the instance set in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class Language : MonoBehaviour {
	public enum Lang {DAN=0,ENG=1}
	private static Language s_Instance;
	public Lang lang;
	private List<Sprite> textures;

	public void Start () {
		s_Instance = this;
		textures = new List<Sprite>();
		if(Application.srcValue.ToLower().Contains("eng")) {
			Debug.Log("English detected");
			SetLanguage(Lang.ENG);
		}
		if(Application.srcValue.ToLower().Contains("dan")) {
			Debug.Log("Danish detected");
			SetLanguage(Lang.DAN);
		}
		LoadLanguage();
	}


	public void LoadLanguage() {
		textures.Clear();
		for(int i=0;i<18;i++) {
			string name = "lang"+((int)lang)+"_"+ i;
			textures.Add(Resources.Load<Sprite>(name));
		}
	}

	void OnApplicationQuit() {
		s_Instance = null;
	}

	public static bool areTexturesLoaded() {
		return true;
	}

	public static void CycleLanguage() {
		// Steps to the next enum value and wraps to DAN after the last one.
		Lang next = (Lang)(((int)s_Instance.lang)+1);
		if(!Enum.IsDefined(typeof(Lang), next)) {
			next = Lang.DAN;
		}
		SetLanguage(next);
	}

	public static void SetLanguage(Lang language) {
		DebugMsg.Display("New language:\n"+language.ToString());
		s_Instance.lang = language;
		s_Instance.LoadLanguage();
	}

	public static Sprite GetTexture(int i) {
		if(s_Instance!=null) {
			return s_Instance.textures[i];
		}
		return null;
	}
}
