/*
 * Keeps one object alive across scene loads and holds app-wide settings, help text, effect objects
 * and daily records. Awake keeps the first instance and destroys any later copy before that copy
 * sets anything up. The kept instance then sets up the SDK, frame rate, LocalDB and the daily
 * record list. Start loads the localized help text, creates four hidden effect objects and applies
 * the saved music and sound states. Daily records are loaded from LocalDB as JSON by initDailyData
 * and written back by SaveDailyOfMonthData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine.EventSystems;

public class Global : MonoBehaviour
{
	public enum GameMusic
	{
		create_role,
	}
	public enum GameSound
	{
		button,
		ui_open,
		ui_close,
		error,
		flingcard1,
		undo,
		score1,
		score2,
		score3,
		score4,
		score5,
		score6,
		score7,
		score8,
		score9,
		score10,
		harp_flourish_1,
		newdeal,
		victory,
		shuffle1
	}
	public const int FRAME_RATE = 60;

	public AnimationCurve CARD_SHAKE_X = new AnimationCurve();

	public const float CARD_MOVE_DELAY_TIME = 0.03f;
	public const float AUTO_PROMPT_INTERVAL = 20.0f;
	public const float REDUCE_SCORE_INTERVAL = 10f;
	public const int REDUCE_SCORE = 2;
	public const int RANK_COUNT = 7;
	public const float ADD_CARD_COMBO_TIME = 10.0f;

	public static string rulesHelpTxt = string.Empty;
	public static string scoringHelpTxt = string.Empty;
	public static string gameHelpTxt = string.Empty;
	public static string dailyHelpTxt = string.Empty;
	public static string playerName = string.Empty;

	/// <summary>
	/// Date pattern with parts joined by underscores: four-digit year, then two-digit month and
	/// day.
	/// </summary>
	public static string format = "yyyy_MM_dd";

	public static string RANK_DATA_HIGHSCORE_NAME = "high_";
	public static string RANK_DATA_SHORTTIME_NAME = "short_";
	public static string RANK_DATA_FIRSTGAME_NAME = "first_";
	public static string RANK_DATA_FEWESTMOVES_NAME = "few_";

	private static JsonData helpData;

	public bool clearData = false;
	public const int begainDay = 214;
	public static Global instance = null;

	public static GameObject[] effects;

	public Sprite[] crowns;
	public Sprite[] nums;

	public static EventSystem system;

	public static List<DailyOfMonthData> dailydata;

	void Awake()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (this.gameObject);
		} else {
			UnityEngine.Object.DestroyImmediate(this.gameObject);
			// Returning here stops a duplicate from running SDK and LocalDB setup a second time.
			return;
		}
		RiseSdk.Instance.Init();
		Application.targetFrameRate = FRAME_RATE;
		Application.runInBackground = false;
		system = FindObjectOfType<EventSystem>();
		LocalDB.Once ();
		LocalDB.Init ();
		// Daily records are loaded in Awake, after LocalDB setup, so they exist before any Start
		// method runs.
		initDailyData ();
	}
	
	void Start ()
	{
		ResetHelpText();
		initEffects ();
		AudioPlayer.instance.updateMusicState (LocalDB.musicOn);
		AudioPlayer.instance.updateSoundState (LocalDB.soundOn);
	}

	public static void ResetHelpText()
	{
		// The help file name comes from the localized value of "help", so calling this again after
		// a language change reloads the texts from Resources/Data.
		helpData = JsonMapper.ToObject<JsonData> (Resources.Load<TextAsset> ("Data/" + Localization.Get ("help")).text);
		rulesHelpTxt = string.Empty;
		// rulesHelpTxt has just been cleared, so this check depends only on helpData being
		// non-null.
		if (string.IsNullOrEmpty (rulesHelpTxt) && helpData != null) {

			rulesHelpTxt = (string)helpData["Rules"];
			scoringHelpTxt = (string)helpData["Scoring"];
			gameHelpTxt = (string)helpData["Game"];
			dailyHelpTxt = (string)helpData["Daily"];
		}
	}

	public static void initEffects()
	{
		// Slot 0 holds hXin, 1 hTao, 2 fKuai and 3 mHua, and every slot starts inactive.
		effects = new GameObject[4];
		effects [3] = Instantiate(Resources.Load("Effects/mHua")) as GameObject;
		effects [2] = Instantiate(Resources.Load("Effects/fKuai")) as GameObject;
		effects [1] = Instantiate(Resources.Load("Effects/hTao")) as GameObject;
		effects [0] = Instantiate(Resources.Load("Effects/hXin")) as GameObject;
		for (int i = 0; i < 4; i++) {
			effects[i].SetActive(false);
		}
	}
	public static void initDailyData()
	{
		// With no stored data an empty list is created, so nothing is parsed.
		if (!LocalDB.hasDailyData ()) {
			dailydata = new List<DailyOfMonthData>();
		} else {
			string str = LocalDB.getDailyData();
			dailydata = JsonMapper.ToObject<List<DailyOfMonthData>>(str);
		}
	}

	public static void SaveDailyOfMonthData()
	{
		// The whole list is serialized and replaces the stored copy, so changes to dailydata are
		// saved only when this is called.
		string str = JsonMapper.ToJson (dailydata);
		LocalDB.updateDailyData (str);
	}

	/// <summary>
	/// Only positive values give true, so 0 and negatives such as -1 give false.
	/// </summary>
	public static bool intToBool(int num)
	{
		if (num > 0) {
			return true;
		}
		return false;
	}
	public static int boolToInt(bool value)
	{
		if (value) {
			return 1;
		}
		return 0;
	}
}
