/*
 * Persists settings, saved games, statistics and reward flags in Unity PlayerPrefs through static
 * getters and setters keyed by string constants. Once() wipes every key on the very first launch,
 * so it must run before Init(); otherwise the static fields would keep values that were just
 * deleted. Init() loads a handful of values into public static fields once per process, and the
 * setters for those values update both the field and the stored key. Per-game keys append the rule
 * type's integer, and statistics keys append DEAL1 or DEAL3. Writes reach disk on save() or when
 * the application quits.
 */
using System;
using System.Globalization;
using UnityEngine;

public sealed class LocalDB
{
    public const int SALT = 0;
    
    #region 缓存读取
    /// <summary>
    /// Cached copies of stored values, filled by Init() and kept in step by the matching update
    /// methods; the initializers here apply only until Init() runs.
    /// </summary>
    public static bool soundOn = true;

    public static bool musicOn = true;
    
    public static bool solitaireDeal3;
    
    public static bool solitaireRuleVegas;
    
    public static Rules.RuleType lastGameType;
    
    public static int gold;

    public static bool allwinning;
    
    /// <summary>
    /// Stays default(DateTime) when PREDATE is absent or its text does not parse.
    /// </summary>
    public static DateTime preDate;

    /// <summary>
    /// Set by the first Init() and never cleared, so later calls, even after Clear(), do not reload
    /// the fields.
    /// </summary>
    private static bool _hasInit;
    #endregion

    #region Keys
    /// <summary>
    /// Marker key whose absence tells Once() that this is the first launch.
    /// </summary>
    private const string FIRSTGAME = "FirstGame";
    
    //砖石key
    private const string GOLD = ".gold";

    //key
    private const string SOLITAIRE_DEAL_THREE = "deal3Soli";
    //key
    private const string SOLITAIRE_RULE_VEGAS = "vegasSoli";
    //key
    private const string LAST_TYPE = "lastType";
    //key
    private const string GAME_DATA = "dataSave";
    //key
    private const string RULE_EXTRA_DATA = "extraData";
    //key
    private const string RULE_TYPE = "typeSave";
    //key
    private const string MOVE_HISTORY = "hstrySave";
    //key
    private const string RULE_GAMEMODE = "ruleGameMode";
    //key
    private const string RULE_START_DATA = "startData";
    //key
    private const string MOVE_COUNT = "countMove";
    //key
    private const string GAME_SCORE = "scoreGame";
    //key
    private const string GAME_TIME = "timeGame";
    //key
    private const string SOUND = "soundSet";
    //key
    private const string MUSIC = "musicSet";
    //key
    private const string WIN_COUNT = "winC";
    //key
    private const string PLAY_COUNT = "playC";
    //key
    private const string FASTEST_WIN = "fastWinT";
    //key
    private const string FEWEST_MOVE = "fewMove";
    //key
    private const string HIGH_SCORE = "scoreHigh";
    //key
    private const string HIGH_SCORE_TIME = "timeHigh";

    /// <summary>
    /// Suffixes that keep each statistic apart per deal mode; WIN_COUNT + DEAL3 gives the key
    /// "winC3Deal" and WIN_COUNT + DEAL1 gives "winC1Deal".
    /// </summary>
    private const string DEAL1 = "1Deal";
    private const string DEAL3 = "3Deal";
    //key
    private const string DAILYMONTH = "DailyMonth";
    //key
    private const string CURDAILYDATA = "CurDailyData";
    //key
    private const string DAILYDATAS = "DailyDatas";
    //key
    private const string DAILYTOTALCOUNT = "DailyTotalCount";
    //key
    private const string STARTMONTH = "StartMonth";
    //key
    private const string GAMEMODE = "GameMode";
    //key
    private const string INDAILYDAY = "InDailyDay";
    //key
    private const string CARDBACKID = "CardBackId";
    //key
    private const string CARDFACEID = "CardFaceId";
    //key
    private const string THEMEID = "ThemeId";
    //key
    private const string LEFTHAND = "LeftHand";
    //key
    private const string LANGUAGE = "Language";
    //key
    private const string ALLWINNING = "AllWinning";
    //key
    private const string PREDATE = "PreDate";
    //key
    private const string NOVALIDNOTICE = "NoValidNotive";
    //key
    private const string AUTOPROMPT = "AutoPrompt";
    //key
    private const string DAILYPUSH = "DailyPush";
    
    private const string LASTRULEVEGAS = "LastRuleVegas";
    
    private const string GAMESTATE = "GameState";
    
    //累积计分制
    private const string VEGASCUMULATION = "VegasCumulation";

    /// <summary>
    /// 分享有礼
    /// </summary>
    private const string HASSHARE = "HasShare";
    /// <summary>
    /// 是否填写过姓名
    /// </summary>
    private const string HASNAME = "HasName";
    /// <summary>
    /// 评价有礼
    /// </summary>
    private const string HASVALUATE = "HasValuate";
    #endregion

    /// <summary>
    /// Only static members are used, so no instance is ever needed.
    /// </summary>
    private LocalDB()
    {
    }

    public static void Clear()
    {
		// This also removes FIRSTGAME, so the next Once() call runs its first-launch branch again;
		// the static fields keep their current values.
		PlayerPrefs.DeleteAll();
    }

    public static void Once()
    {
        if (!PlayerPrefs.HasKey(FIRSTGAME))
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt(FIRSTGAME, 1);
            // The start month is always written here, because updateStartMonth only writes when
            // its key is absent and DeleteAll has just removed it.
            updateStartMonth(DateTime.Today);
        }
    }

    public static void Init()
    {
        if (_hasInit)
        {
            return;
        }

        _hasInit = true;
        //砖石
        LocalDB.gold = PlayerPrefs.GetInt(GOLD, 0);
        solitaireDeal3 = Global.intToBool(PlayerPrefs.GetInt(SOLITAIRE_DEAL_THREE, 0));
        solitaireRuleVegas = Global.intToBool(PlayerPrefs.GetInt(SOLITAIRE_RULE_VEGAS, 0));
        // The read maps 0, 1 and 2 to Solitaire, Spider and FreeCell, while updateLastGameType
        // stores (int)type, so the two agree only while the enum's values follow that mapping; any
        // other stored number leaves lastGameType unchanged.
        switch (PlayerPrefs.GetInt(LAST_TYPE, 0))
        {
            case 0:
                lastGameType = Rules.RuleType.Solitaire;
                break;
             case 2:
                lastGameType = Rules.RuleType.FreeCell;
                break;
            case 1:
                lastGameType = Rules.RuleType.Spider;
                break;
        }
        // Sound and music count as on when nothing is stored, matching the field initializers.
        soundOn = Global.intToBool(PlayerPrefs.GetInt(SOUND, 1));
        musicOn = Global.intToBool(PlayerPrefs.GetInt(MUSIC, 1));
        allwinning = Global.intToBool(PlayerPrefs.GetInt(ALLWINNING, 0));
        // preDate is written and parsed in the invariant culture, so a change of the device's
        // language cannot break the parse; a date kept in another form reads as no date yet.
        if (isExistPreDate())
            DateTime.TryParse(PlayerPrefs.GetString(PREDATE), CultureInfo.InvariantCulture, DateTimeStyles.None, out preDate);
    }
    
    public static void save()
    {
        // Flushes every pending PlayerPrefs write to disk; the setters in this class only change
        // the in-memory preferences.
        PlayerPrefs.Save();
    }

	#region 纸牌数 1|3
	public static void updateSolitaireDeal3(bool deal3)
    {
        solitaireDeal3 = deal3;
        // The field and the key are written together, so the cached value matches the stored one
        // without another Init().
        PlayerPrefs.SetInt(SOLITAIRE_DEAL_THREE, Global.boolToInt(deal3));
    }
    
    public static void updateSolitaireVegasMode(bool vegas) {
        solitaireRuleVegas = vegas;
        PlayerPrefs.SetInt(SOLITAIRE_RULE_VEGAS, Global.boolToInt(vegas));
    }

    public static void updateLastGameType(Rules.RuleType type)
    {
        lastGameType = type;
        PlayerPrefs.SetInt(LAST_TYPE, (int)type);
    }
    #endregion
    
    #region 游戏数据
    /// <summary>
    /// Saved-game keys are the prefix plus the rule type's integer, e.g. "dataSave" + 2 gives
    /// "dataSave2", so each rule type keeps its own slot; null comes back when that slot is empty.
    /// </summary>
    public static string getAnchorData(Rules.RuleType type)
    {
        return PlayerPrefs.GetString(GAME_DATA + (int)type, null);
    }

    public static void updateAnchorData(string data, Rules.RuleType type)
    {
        PlayerPrefs.SetString(GAME_DATA + (int)type, data);
    }

    public static void deleteAnchorData(Rules.RuleType type)
    {
        // Removes only this rule type's anchor data; its extra data, history, start data, move
        // count, score and time keys stay in place.
        PlayerPrefs.DeleteKey(GAME_DATA + (int)type);
    }

    /// <summary>
    /// 规则附加数据
    /// </summary>
    /// <returns></returns>
    public static string getRuleExtraData(Rules.RuleType type)
    {
        return PlayerPrefs.GetString(RULE_EXTRA_DATA + (int)type, null);
    }

    /// <summary>
    /// 更新规则附加数据
    /// </summary>
    public static void updateRuleExtraData(string data, Rules.RuleType type)
    {
        PlayerPrefs.SetString(RULE_EXTRA_DATA + (int)type, data);
    }

    /// <summary>
    /// 历史记录
    /// </summary>
    /// <returns></returns>
    public static string getMoveHistoryData(Rules.RuleType type)
    {
        return PlayerPrefs.GetString(MOVE_HISTORY + (int)type, null);
    }

    /// <summary>
    /// 更新历史记录
    /// </summary>
    public static void updateMoveHistoryData(string data, Rules.RuleType type)
    {
        PlayerPrefs.SetString(MOVE_HISTORY + (int)type, data);
    }

    /// <summary>
    /// 游戏模式
    /// </summary>
    /// <returns></returns>
    public static int getRuleGameMode()
    {
        // Unlike the other game-data keys, this one is shared by all rule types and carries no
        // type suffix.
        return PlayerPrefs.GetInt(RULE_GAMEMODE,0);
    }
    
    /// <summary>
    /// 更新游戏模式
    /// </summary>
    public static void updateRuleGameMode(int mode)
    {
        PlayerPrefs.SetInt(RULE_GAMEMODE, mode);
    }

    /// <summary>
    /// 开局数据
    /// </summary>
    /// <returns></returns>
    public static string getGameStartData(Rules.RuleType type)
    {
        return PlayerPrefs.GetString(RULE_START_DATA + (int)type, null);
    }

    /// <summary>
    /// 更新开局数据
    /// </summary>
    public static void updateGameStartData(string data, Rules.RuleType type)
    {
        PlayerPrefs.SetString(RULE_START_DATA + (int)type, data);
    }

    /// <summary>
    /// 更新游戏步数
    /// </summary>
    public static void updateMoveCount(int count, Rules.RuleType type)
    {
        // Move count, score and time are per rule type and read back as 0 when no value was
        // stored.
        PlayerPrefs.SetInt(MOVE_COUNT + (int)type, count);
    }

    /// <summary>
    /// 游戏步数
    /// </summary>
    /// <returns></returns>
    public static int getMoveCount(Rules.RuleType type)
    {
        return PlayerPrefs.GetInt(MOVE_COUNT + (int)type, 0);
    }

    /// <summary>
    /// 更新游戏积分
    /// </summary>
    public static void updateGameScore(int score, Rules.RuleType type)
    {
        PlayerPrefs.SetInt(GAME_SCORE + (int)type, score);
    }
    
    /// <summary>
    /// 游戏积分
    /// </summary>
    /// <returns></returns>
    public static int getGameScore(Rules.RuleType type)
    {
        return PlayerPrefs.GetInt(GAME_SCORE + (int)type, 0);
    }
    
    /// <summary>
    /// 更新游戏时间
    /// </summary>
    public static void updateGameTime(int time, Rules.RuleType type)
    {
        PlayerPrefs.SetInt(GAME_TIME + (int)type,time);
    }

    /// <summary>
    /// 游戏时间
    /// </summary>
    /// <returns></returns>
    public static int getGameTime(Rules.RuleType type)
    {
        return PlayerPrefs.GetInt(GAME_TIME + (int)type,0);
    }
    #endregion

    #region 游戏设置
    public static void updateSoundState(bool state)
    {
        soundOn = state;
        PlayerPrefs.SetInt(SOUND, Global.boolToInt(state));
    }

    public static void updateMusicState(bool state)
    {
        musicOn = state;
        PlayerPrefs.SetInt(MUSIC, Global.boolToInt(state));
    }
    #endregion


    #region 成绩统计
    public static void updateGameWinCount(int addNum, bool deal3)
    {
        // The sum is clamped at zero, so a negative addNum cannot push the count below 0; stored 2
        // plus addNum -5 gives -3, which is saved as 0.
        int count = getGameWinCount(deal3) + addNum;
        if (count < 0)
            count = 0;
        if (deal3)
            PlayerPrefs.SetInt(WIN_COUNT + DEAL3, count);
        else
            PlayerPrefs.SetInt(WIN_COUNT + DEAL1, count);
    }

    public static int getGameWinCount(bool deal3)
    {
        if (deal3)
            return PlayerPrefs.GetInt(WIN_COUNT + DEAL3, 0);
        return PlayerPrefs.GetInt(WIN_COUNT + DEAL1, 0);
    }

    public static void updatePlayCount(int addNum, bool deal3)
    {
        // Same zero clamp as the win count, with separate totals for one-card and three-card
        // deals.
        int count = getPlayCount(deal3) + addNum;
        if (count < 0)
            count = 0;
        if (deal3)
            PlayerPrefs.SetInt(PLAY_COUNT + DEAL3, count);
        else
            PlayerPrefs.SetInt(PLAY_COUNT + DEAL1, count);
    }

    public static int getPlayCount(bool deal3)
    {
        if (deal3)
            return PlayerPrefs.GetInt(PLAY_COUNT + DEAL3, 0);
        return PlayerPrefs.GetInt(PLAY_COUNT + DEAL1, 0);
    }

    public static void updateFastestWinTime(int time, bool deal3)
    {
        // The new value overwrites the stored one unconditionally, so any comparison with the
        // previous best has to happen before the call.
        if (deal3)
            PlayerPrefs.SetInt(FASTEST_WIN + DEAL3, time);
        else
            PlayerPrefs.SetInt(FASTEST_WIN + DEAL1, time);
    }

    public static int getFastestWinTime(bool deal3)
    {
        // Unlike the counters and high score, which default to 0, this getter and getFewestMove
        // return 999999 when no record is stored.
        if (deal3)
            return PlayerPrefs.GetInt(FASTEST_WIN + DEAL3, 999999);
        return PlayerPrefs.GetInt(FASTEST_WIN + DEAL1, 999999);
    }

    public static void updateFewestMove(int move,bool deal3)
    {
        if (deal3)
            PlayerPrefs.SetInt(FEWEST_MOVE + DEAL3, move);
        else
            PlayerPrefs.SetInt(FEWEST_MOVE + DEAL1, move);
    }

    public static int getFewestMove(bool deal3)
    {
        if(deal3)
            return PlayerPrefs.GetInt(FEWEST_MOVE + DEAL3, 999999);
        return PlayerPrefs.GetInt(FEWEST_MOVE + DEAL1, 999999);
    }

    public static void updateHighScore(int score, bool deal3)
    {
        // Also overwrites without comparing against the stored high score.
        if (deal3)
            PlayerPrefs.SetInt(HIGH_SCORE + DEAL3, score);
        else
            PlayerPrefs.SetInt(HIGH_SCORE + DEAL1, score);
    }

    public static int getHighScore(bool deal3)
    {
        if (deal3)
            return PlayerPrefs.GetInt(HIGH_SCORE + DEAL3, 0);
        return PlayerPrefs.GetInt(HIGH_SCORE + DEAL1, 0);
    }

    #endregion

    #region 排行榜数据
    public static void updateRankScore(int score, int rankIdx)
    {
        // Rank keys share the HIGH_SCORE prefix with the deal-mode high scores but append an
        // index; "scoreHigh" + 2 gives "scoreHigh2", which stays distinct from "scoreHigh1Deal".
        PlayerPrefs.SetInt(HIGH_SCORE + rankIdx, score);
    }

    public static int getRankScore(int rankIdx)
    {
        return PlayerPrefs.GetInt(HIGH_SCORE + rankIdx, 0);
    }

    public static void updateRankTime(string time, int rankIdx)
    {
        PlayerPrefs.SetString(HIGH_SCORE_TIME + rankIdx, time);
    }

    public static string getRankTime(int rankIdx)
    {
        // "--:--:--" is returned as the time text when no time was stored for that rank index.
        return PlayerPrefs.GetString(HIGH_SCORE_TIME + rankIdx, "--:--:--");
    }
    #endregion
    #region /*每日挑战*/
    /// <summary>
    /// 每日挑战月份
    /// </summary>
    public static void updateDailyMonth(int month)
    {
        PlayerPrefs.SetInt(DAILYMONTH, month);
    }
    public static int getDailyMonth()
    {
        // A missing key reads as 1, so hasDailyMonth() is the way to tell a stored 1 from no value
        // at all.
        return PlayerPrefs.GetInt(DAILYMONTH, 1);
    }
    public static bool hasDailyMonth()
    {
        return PlayerPrefs.HasKey(DAILYMONTH);
    }
    /// <summary>
    /// /当前日数据 数组id
    /// </summary>
    public static void updateCurDailyData(int index)
    {
        PlayerPrefs.SetInt(CURDAILYDATA, index);
    }
    public static int getCurDailyData()
    {
        // No default is passed, so a missing key reads as PlayerPrefs' own default of 0.
        return PlayerPrefs.GetInt(CURDAILYDATA);
    }
    /// <summary>
    /// /玩过的天数之和
    /// </summary>
    public static void updateDailyTotalCount(int add = 1)
    {
        // This is a read, add and write with no clamp; add defaults to 1, and a negative add can
        // lower the total below zero.
        PlayerPrefs.SetInt(DAILYTOTALCOUNT, getDailyTotalCount() + add);
    }
    public static int getDailyTotalCount()
    {
        return PlayerPrefs.GetInt(DAILYTOTALCOUNT, 0);
    }
    /// <summary>
    /// 模式
    /// </summary>
    public static void updateGameMode(int value)
    {
        PlayerPrefs.SetInt(GAMEMODE, value);
    }
    public static int getGameMode()
    {
        // GAMEMODE is a separate key from RULE_GAMEMODE, so the two modes are stored and read
        // independently.
        return PlayerPrefs.GetInt(GAMEMODE, 0);
    }
    /// <summary>
    /// /从1开始计算日数据 
    /// </summary>
    public static void updateInDailyDay(int day)
    {
        PlayerPrefs.SetInt(INDAILYDAY, day);
    }
    public static int getInDailyDay()
    {
        // Counting starts at 1, so a missing key reads as the first day.
        return PlayerPrefs.GetInt(INDAILYDAY, 1);
    }
    /// <summary>
    /// //开始月份
    /// </summary>
    public static void updateStartMonth(DateTime date)
    {
        // Only the first date is kept; later calls do nothing until deleteStartMonth() removes the
        // key.
        if (!PlayerPrefs.HasKey(STARTMONTH))
            PlayerPrefs.SetString(STARTMONTH, date.ToString());
    }
    public static DateTime getStartMonth()
    {
        // This expects STARTMONTH to exist, as Once() writes it on first launch; the text is
        // written by ToString() and read by Parse, both in the current culture.
        return DateTime.Parse(PlayerPrefs.GetString(STARTMONTH));
    }
    public static void deleteStartMonth()
    {
        // After this, the next updateStartMonth call records a new start date.
        PlayerPrefs.DeleteKey(STARTMONTH);
    }
    #endregion

    #region 个性配置
    /// <summary>
    /// 当前卡背id
    /// </summary>
    public static void updateCardBackId(int id)
    {
        PlayerPrefs.SetInt(CARDBACKID, id);
    }
    public static int getCardBackId()
    {
        // The card back, card face and theme each fall back to a fixed id when the player has not
        // chosen one.
        return PlayerPrefs.GetInt(CARDBACKID, 3);
    }
    /// <summary>
    /// 当前牌背图id
    /// </summary>
    public static void updateCardFaceId(int id)
    {
        PlayerPrefs.SetInt(CARDFACEID, id);
    }
    public static int getCardFaceId()
    {
        return PlayerPrefs.GetInt(CARDFACEID, 5);
    }
    /// <summary>
    /// 当前主题
    /// </summary>
    public static void updateThemeId(int id)
    {
        PlayerPrefs.SetInt(THEMEID, id);
    }
    public static int getThemeId()
    {
        return PlayerPrefs.GetInt(THEMEID, 5);
    }
    /// <summary>
    /// /是否左手模式
    /// </summary>
    public static void updateLeftHand()
    {
        // Flips the stored flag rather than taking a value; the default is 0, so the first call
        // stores 1 and left-hand mode turns on.
        PlayerPrefs.SetInt(LEFTHAND, Global.boolToInt(!getLeftHand()));
    }
    public static bool getLeftHand()
    {
        return Global.intToBool(PlayerPrefs.GetInt(LEFTHAND, 0));
    }
    /// <summary>
    /// 语言id
    /// </summary>
    public static void updateLanguageId(int value)
    {
        PlayerPrefs.SetInt(LANGUAGE, value);
    }
    public static int getLanguageId()
    {
        // Language id 0 is used until a language is chosen.
        return PlayerPrefs.GetInt(LANGUAGE,0);
    }
    #endregion

    #region 畅玩全部
    public static void updateAllWinning(bool state)
    {
        // Keeps the cached field and the stored flag in step, as Init() reads the same key back.
        allwinning = state;
        PlayerPrefs.SetInt(ALLWINNING, Global.boolToInt(allwinning));
    }

    public static void updatePreDate(DateTime date)
    {
        preDate = date;
        // The invariant long-date pattern "D" drops the time of day, so preDate keeps its time
        // part only until the next Init(), which reads it back at midnight.
        PlayerPrefs.SetString(PREDATE, date.ToString("D", CultureInfo.InvariantCulture));
    }

    public static bool isExistPreDate()
    {
        // Lets Init() skip parsing when no date has ever been saved.
        return PlayerPrefs.HasKey(PREDATE);
    }
    #endregion

    #region 每日挑战提醒
    public static void updateDailyData(string data)
    {
        // The daily data is stored as one opaque string; its format belongs to the callers.
        PlayerPrefs.SetString(DAILYDATAS, data);
    }

    public static string getDailyData()
    {
        return PlayerPrefs.GetString(DAILYDATAS);
    }

    public static bool hasDailyData()
    {
        // Use this to tell whether daily data was ever saved, rather than inspecting what
        // getDailyData() returns.
        return PlayerPrefs.HasKey(DAILYDATAS);
    }
    #endregion

    #region 无解通知提醒
    public static void updateNoValidNotice(int value)
    {
        PlayerPrefs.SetInt(NOVALIDNOTICE, value);
    }
    public static int getNoValidNotice()
    {
        // Defaults to 1 when unset, so the notice setting starts at 1 until another value is
        // stored.
        return PlayerPrefs.GetInt(NOVALIDNOTICE, 1);
    }
    #endregion
    #region 智能引导
    public static void updateAutoPrompt()
    {
        // This toggles the flag; its default is on, so the first call turns the auto prompt off.
        PlayerPrefs.SetInt(AUTOPROMPT, Global.boolToInt(!getAutoPrompt()));
    }
    public static bool getAutoPrompt()
    {
        return Global.intToBool(PlayerPrefs.GetInt(AUTOPROMPT, 1));
    }
    #endregion
    #region 每日推送
    public static void updateDailyPush()
    {
        // This toggles the flag as well; it defaults to on, so the first call turns the daily push
        // off.
        PlayerPrefs.SetInt(DAILYPUSH, Global.boolToInt(!getDailyPush()));
    }
    public static bool getDailyPush()
    {
        return Global.intToBool(PlayerPrefs.GetInt(DAILYPUSH, 1));
    }
    #endregion
    
    #region 是否打开过拉斯维加斯
    public static void updateLastRuleVegas(bool value)
    {
        // Unlike the toggles around it, this setter takes the value explicitly.
        PlayerPrefs.SetInt(LASTRULEVEGAS, Global.boolToInt(value));
    }
    public static bool getLastRuleVegas()
    {
        return Global.intToBool(PlayerPrefs.GetInt(LASTRULEVEGAS, 0));
    }
    #region 对局状态
    public static void updateGameState()
    {
        // This toggles the game-state flag; it defaults to 1, so the first call stores 0.
        PlayerPrefs.SetInt(GAMESTATE, Global.boolToInt(!getGameState()));
    }
    public static bool getGameState()
    {
        return Global.intToBool(PlayerPrefs.GetInt(GAMESTATE, 1));
    }
    #endregion
    #region 累积计分状态
    /// <summary>
    /// Toggles; the stored default is off, so the first call turns it on.
    /// </summary>
    public static void updateVegasCumulation()
    {
        PlayerPrefs.SetInt(VEGASCUMULATION, Global.boolToInt(!getVegasCumulation()));
    }
    public static bool getVegasCumulation()
    {
        return Global.intToBool(PlayerPrefs.GetInt(VEGASCUMULATION, 0));
    }
    #endregion
    #endregion


    #region 分享有礼
    /// <summary>
    /// 设置分享有礼
    /// </summary>
    public static void setHasShare()
    {
        // The key is only ever set to 1, so its mere presence, checked by HasKeyHasShare(), is the
        // flag.
        PlayerPrefs.SetInt(HASSHARE, 1);
    }

    /// <summary>
    /// Key是否存在_分享有礼
    /// </summary>
    public static bool HasKeyHasShare()
    {
        return PlayerPrefs.HasKey(HASSHARE);
    }
    #endregion
    #region 填写姓名有礼
    /// <summary>
    /// 设置填写姓名有礼
    /// </summary>
    public static void setHasName()
    {
        // deleteHasName() removes this key again, so the name flag can be reset.
        PlayerPrefs.SetInt(HASNAME, 1);
    }

    /// <summary>
    ///删除填写姓名有礼标记
    /// </summary>
    public static void deleteHasName()
    {
        PlayerPrefs.DeleteKey(HASNAME);
    }

    #endregion
    #region 评价有礼

    /// <summary>
    /// 设置评价有礼
    /// </summary>
    public static void setHasEvaluate()
    {
        // As with sharing, presence of the key is the flag and HasKeyHasEvaluate() is how it is
        // read.
        PlayerPrefs.SetInt(HASVALUATE, 1);
    }

    /// <summary>
    /// Key是否存在_评价有礼
    /// </summary>
    public static bool HasKeyHasEvaluate()
    {
        return PlayerPrefs.HasKey(HASVALUATE);
    }
    #endregion
}
