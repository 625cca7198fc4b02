/*
 * Shows the daily-challenge calendar and the two dialogs used during a daily game. DailyDlg builds
 * a month grid from Global.dailydata, which holds one DailyOfMonthData per month; init appends a
 * record whenever the month changes, and the arrow buttons page through the stored months by
 * moving index. Each day cell calls OnItemClickCallback to select its day, and OnGameClick saves
 * the chosen month and day to LocalDB before starting a Daily game. DailyOptionDlg is the in-game
 * menu. DailyQuitDlg confirms leaving, clears the game mode and reopens DailyDlg. Each popup sets
 * Time.timeScale to 0 when its show animation ends and back to 1 when its hide animation ends;
 * DailyQuitDlg does so only when asked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyDlg : BasePopupUI
{
	public Loaclize monthTxt;
	public DailyItem[] items;
    public Loaclize curMonthTxt;
	public Text curDayTxt;
	public GameObject todayGo;
	public GameObject game;
	public GameObject restart;
	public Loaclize content;

	public Image rewardImg;
	public Text total;

    public Text curmonth;

	public GameObject loading;

	public DailogDlg startPage;
	public DailogDlg helpPop;
	public DailogDlg howToEarn;

	/// <summary>
	/// Index into items of the selected cell, or -1 when none is selected; updateInfos resets it on
	/// every rebuild.
	/// </summary>
	private int curItem = 6;
	private bool clickNow = true;
	private DateTime firstDate;
	private string curId;
	private int firstdayOfWeek;
	private int toyear;
	private int tomonth;
	private int today;
	private DailyOfMonthData curdata;
	private int curday = 1;
	/// <summary>
	/// Position in Global.dailydata of the month being shown.
	/// </summary>
	private int index;
	/// <summary>
	/// 1-based day that updateInfos and ClickNearestDay select.
	/// </summary>
	private int nearestDay;

	void Awake ()
	{
		trans = transform;
	}

	public override void show (object body, Action showCompleteEvent)
	{
		base.show (body, showCompleteEvent);
        // body must be a boxed int: any non-zero value makes updateInfos auto-select a day, and 2
        // also opens the start page when today is unsolved.
        clickNow = (int)body > 0;
        init();

        // init has just made the last entry the current month, and Day-1 is today's 0-based slot
        // in crowns.
        if (Global.dailydata[Global.dailydata.Count - 1].crowns[DateTime.Today.Day-1] == 0 && (int)body == 2)
            startPage.show(null, null);
	}

	public override void hide(bool immediate = false, Action hideCompleteEvent = null)
	{
		base.hide(immediate, hideCompleteEvent);
	}

	public override void ShowAnimationEnd ()
	{
		base.ShowAnimationEnd ();
		Time.timeScale = 0;
	}

	public override void HideAnimationEnd (bool immediate)
	{
		base.HideAnimationEnd (immediate);
		Time.timeScale = 1;
	}

    void init()
    {
        toyear = DateTime.Today.Year;
        tomonth = DateTime.Today.Month;
        today = DateTime.Today.Day;

        // A new month (or the same month of a later year) appends a fresh record before the index
        // below is taken, so the last entry is always the current month.
        if (!LocalDB.hasDailyMonth() || tomonth != LocalDB.getDailyMonth() || toyear != Global.dailydata[Global.dailydata.Count - 1].year)
        {
            startNewMonth();
        }

		index = Global.dailydata.Count - 1;
		curdata = Global.dailydata [index];
		LocalDB.updateCurDailyData (index);

		updateInfos(curdata);
    }

    void updateInfos(DailyOfMonthData data)
	{
		// The month number is cast to the Month enum, and its name serves as the localization key.
		monthTxt.key = ((Month)data.month).ToString();
		monthTxt.OnLocalize();

		rewardImg.sprite = Global.instance.crowns [data.cup];
        curmonth.text = ": "+ data.count;
        total.text = ": " + LocalDB.getDailyTotalCount();

		int openDays;

		if (data.year != toyear || data.month != tomonth) {
			// Shifts today by the month difference to land in the shown month; for example, month
			// 11 of the previous year seen in month 2 gives 11 - 12 - 2 = -3 months.
			firstDate = DateTime.Today.AddMonths(data.month+(data.year-toyear)*12-tomonth);
			// Subtracting Day-1 moves back to the 1st of that month.
			firstDate = firstDate.AddDays(-firstDate.Day+1);
			// Past months are fully open, while the current month is open only up to today.
			openDays = DateTime.DaysInMonth (firstDate.Year, firstDate.Month) ;

		} else {
			firstDate = DateTime.Today.AddDays(-DateTime.Today.Day+1);
			openDays = today;
		}

		// Sunday is 0, so this is the grid offset: cell i shows day i - firstdayOfWeek + 1, and
		// with an offset of 3, cell 3 is day 1.
		firstdayOfWeek = (int)firstDate.DayOfWeek;

		// Ends as the latest open unsolved day, or stays 1 when every open day is solved.
		nearestDay = 1;
		for (int i = 0; i < items.Length; i++) {
			if (firstdayOfWeek <= i && i - firstdayOfWeek < DateTime.DaysInMonth (firstDate.Year, firstDate.Month)) {
				items [i].Reset(firstDate.AddDays(i - firstdayOfWeek).ToLongDateString(),data,i-firstdayOfWeek+1,OnItemClickCallback);
				
				if (i - firstdayOfWeek < openDays) {
					items [i].SetState (DailyItem.State.On);

					if (data.crowns [i - firstdayOfWeek] == 0) {
						nearestDay = i - firstdayOfWeek + 1;
					} else {
						// Overrides the On state set just above for days that already have a
						// crown.
						items [i].SetState (DailyItem.State.Solved);
					}
				} else {
					items [i].SetState (DailyItem.State.Off);
				}
			} else {
				items [i].SetState (DailyItem.State.None);
			}
		}

		// Cleared so that the next click is not taken as a repeat and no stale cell gets reset.
		curItem = -1;

		if (clickNow) {
			// Adding the offset back turns the day number into its cell index.
			items [nearestDay + firstdayOfWeek - 1].OnOnClick ();
		}
	}
		
	public void ClickNearestDay()
	{
		items [nearestDay+firstdayOfWeek - 1].OnOnClick();
	}

	void startNewMonth()
	{
		initNewDailyOfMonth ();
		// Storing the month stops init from appending again until the month changes.
		LocalDB.updateDailyMonth (tomonth);
	}

	void initNewDailyOfMonth()
	{
		DailyOfMonthData data = new DailyOfMonthData ();
		data.year = toyear;
		data.month = tomonth;
		data.count = 0;

		// Fills 31 slots, one per possible day, all starting unsolved.
		for (int i = 0; i < 31; i++)
			data.crowns [i] = 0;
		
		Global.dailydata.Add (data);
		Global.SaveDailyOfMonthData ();
	}
		
	public void OnItemClickCallback(string id,DailyOfMonthData data,int day)
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

		// Clicking the cell that is already selected only plays the sound.
		if (curItem == day + firstdayOfWeek - 1) {
			return;
		}

		if (curItem >= 0) {
			// Restores the previously selected cell's look before the new one takes over.
			items [curItem].ResetState ();
		}

		curItem = day + firstdayOfWeek - 1;

		curMonthTxt.key = ((Month)data.month).ToString();
		curMonthTxt.OnLocalize();
		curDayTxt.text = day.ToString ();
		curday = day;

		// The today marker shows only for the real current date, not the same day number in
		// another month.
		if (toyear == data.year && tomonth == data.month && today == day) {
			todayGo.SetActive (true);
		} else {
			todayGo.SetActive (false);
		}

		// A crown of 0 means unsolved, which shows the play button; otherwise the restart button
		// is shown.
		if (data.crowns [day - 1] == 0) {
			restart.SetActive (false);
			game.SetActive (true);
			content.key="unsolved";
			content.OnLocalize();
		} else {
			game.SetActive (false);
			restart.SetActive (true);
            content.key = "unitied";
            content.OnLocalize();
        }
	}

	public void OnClose()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
		hide(false);
        // Closing with no game running starts a fallback game: Winning when allwinning is set
        // without Vegas rules, VegasMode under Vegas rules, and Random otherwise.
        if (Game.instance.getGameMode() == Game.GameMode.None)
            Game.instance.startNewGame((LocalDB.allwinning && !LocalDB.solitaireRuleVegas)
                    ? Game.GameMode.Winning
				                : (LocalDB.solitaireRuleVegas) ? Game.GameMode.VegasMode : Game.GameMode.Random, string.Empty);
	}

	public void OnGameClick()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

		// The month and day are stored first so the game and later screens can read them back; the
		// Daily seed is that date formatted with Global.format.
		LocalDB.updateCurDailyData (index);
		LocalDB.updateInDailyDay (curday);

		Game.instance.startNewGame(Game.GameMode.Daily,new DateTime(curdata.year,curdata.month,LocalDB.getInDailyDay()).ToString(Global.format));

		hide(false);
	}

	public void OnTrophyRoom()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
		MsgFacade.sendMsg(MsgDefine.MsgID.ShowTrophyRoomDlg, null, null);
	}

	public void OnRankList()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
		// Stores the same month and day pair before the ranking load begins.
		LocalDB.updateCurDailyData (index);
		LocalDB.updateInDailyDay (curday);
		MsgFacade.sendMsg(MsgDefine.MsgID.LoadingRanking, null, null);
	}

	public void OnHelp()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
		helpPop.show (null,null);
	}

	public void OnHowToEarn()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
		howToEarn.show (null,null);
	}

	public void OnLoading()
	{
		loading.SetActive (true);
	}

	public void HideLoading(bool loaded)
	{
		if (!loaded)
			return;

		// The rank list opens only if the spinner is still visible, so a load that finishes after
		// LoadingClose opens nothing.
		if (loading.activeInHierarchy) {
			loading.SetActive (false);
			MsgFacade.sendMsg (MsgDefine.MsgID.ShowRankListDlg, null, null);
		}
	}

	public void LoadingClose()
	{
		loading.SetActive (false);
	}

	public void OnLeftArrow()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

		// The arrows stop at either end of the stored months; updateInfos then rebuilds the grid.
		if (index <= 0) {
			return;
		}

		index--;

		curdata = Global.dailydata [index];

		updateInfos (curdata);
	}

	public void OnRightArrow()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

		if (index >= Global.dailydata.Count-1) {
			return;
		}

		index++;

		curdata = Global.dailydata [index];

		updateInfos (curdata);
	}

	public void OnStartPlay()
	{
		// Hides the start page immediately, then follows the same path as the game button.
		startPage.hide (true);
		OnGameClick ();
	}

	public void OnStart()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

		startPage.hide (false);
	}

	public void OnContinue()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

		helpPop.hide (false);
	}
}
/// <summary>
/// In-game menu for a daily game; it pauses time while shown.
/// </summary>
public class DailyOptionDlg : BasePopupUI
{
	void Awake ()
	{
		trans = transform;
	}

	public override void ShowAnimationEnd ()
	{
		base.ShowAnimationEnd ();
		Time.timeScale = 0;
	}

	public override void HideAnimationEnd (bool immediate)
	{
		base.HideAnimationEnd (immediate);
		Time.timeScale = 1;
	}

	public void OnPlayAgain()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
		hide(false);
		Game.instance.restartGame();
	}

	public void OnResume()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
		hide(false);
	}

	public void OnEixt()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        // Passes false so that the quit dialog leaves Time.timeScale alone while this menu keeps
        // the game paused.
        MsgFacade.sendMsg(MsgDefine.MsgID.ShowDailyQuitDlg, false, null);
    }

	public void OnClose()
	{
		hide (false);
	}
}

public class DailyQuitDlg : BaseUI
{
	private bool pausesGame;

	void Awake ()
	{
		trans = transform;
	}

	public override void show (object body, Action showCompleteEvent)
	{
		base.show (body, showCompleteEvent);

		// body must be a boxed bool; true makes this dialog pause and resume time itself.
		pausesGame = (bool)body;
	}

	public override void ShowAnimationEnd ()
	{
		base.ShowAnimationEnd ();
		if(pausesGame)
			Time.timeScale = 0;
	}

	public override void HideAnimationEnd (bool immediate)
	{
		base.HideAnimationEnd (immediate);
		if(pausesGame)
			Time.timeScale = 1;
	}

	public void OnExit()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

		// Hides at once, closes the option menu, resets the mode to None and reopens the calendar
		// with 1, which auto-selects a day without the start page; with mode None, closing the
		// calendar starts a fallback game.
		hide (true, null);

        MsgFacade.sendMsg(MsgDefine.MsgID.HideDailyOptionDlg, null, null);
        Game.instance.setGameMode(Game.GameMode.None);
        MsgFacade.sendMsg(MsgDefine.MsgID.ShowDailyDlg, 1, null);
    }

	public void OnRusume()
	{
		AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
		hide (false);
	}
}
