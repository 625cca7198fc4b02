// The daily challenge, trophy room, player name, rank list, ads and SDK calls, the winnable deal
// and the daily deal of a date, and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SolitaireHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyTests : BoardTest
{
    /// <summary>
    /// Read once when the class loads, so every test in it measures against the same date.
    /// </summary>
    static readonly DateTime Today = DateTime.Today;
    /// <summary>
    /// The 1st of the previous month; in any January, AddMonths rolls it back to the 1st of the
    /// previous December, with the year one lower.
    /// </summary>
    static readonly DateTime Prev = new DateTime(Today.Year, Today.Month, 1).AddMonths(-1);
    // A day of last month whose number is not today's.
    static readonly int PastDay = Today.Day == 1 ? 2 : 1;

    // ---- helpers ----

    /// <summary>A player who has given a name, with the daily reminder off; with a record for last
    /// month, a player since last month who has opened this month's calendar (the data, start month
    /// and calendar month kept as the game keeps them).</summary>
    void Player(Action<DailyOfMonthData> lastMonth = null)
    {
        Start();                // the first launch wipes the stored keys (LocalDB.Once), so set them after it
        KnownPlayer();
        // Without a callback no daily record or start month is written, so the player has no month
        // to go back to.
        if (lastMonth != null)
        {
            // The callback fills in last month's crowns, count or cup before the record is stored.
            DailyOfMonthData d = new DailyOfMonthData { year = Prev.Year, month = Prev.Month };
            lastMonth(d);
            // Records are appended in month order, last month first and then this month, which is
            // the order the record-keeping test reads back as indices 0 and 1.
            Global.dailydata.Add(d);
            Global.dailydata.Add(new DailyOfMonthData { year = Today.Year, month = Today.Month });
            // Written to storage so that the Restart below loads the records rather than the
            // in-memory list.
            Global.SaveDailyOfMonthData();
            // The start month is replaced, not added to; the calendar tests show LeftArrow stops
            // at this month, with nothing earlier to reach.
            LocalDB.deleteStartMonth();
            LocalDB.updateStartMonth(Prev);
            // With this month stored, the next launch does not treat the month as new; the
            // record-keeping test stores last month's number instead and sees a record added.
            LocalDB.updateDailyMonth(Today.Month);
        }
        // Relaunches so that the stored keys, records and months are read back in.
        Restart();
    }

    static int LeaderboardIndex(DateTime d) { return d.DayOfYear - 213; }      // the game's leaderboard index of a date

    static string MonthName(DateTime d) { return CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(d.Month); }

    /// <summary>
    /// The calendar cell of a day is the weekday number of the month's 1st (Sunday is 0) plus the
    /// day minus one; for a month starting on a Wednesday (3), day 5 is "Cell7".
    /// </summary>
    static string Cell(DateTime month, int day)
    {
        return "Cell" + ((int)new DateTime(month.Year, month.Month, 1).DayOfWeek + day - 1);
    }

    /// <summary>The open calendar's cell that shows this day.</summary>
    string DayCell(int day)
    {
        // Matches only cells in use whose On/Day text is the day number, so it finds days drawn in
        // the On state and their variants, and returns the GameObject's name for use in paths.
        return S.DailyDlg.items.First(i => i.curState != DailyItem.State.None && i.transform.Find("On/Day").GetComponent<Text>().text == day.ToString()).name;
    }

    /// <summary>
    /// Accepts any object on the path; Shown depends on this returning null when nothing is found
    /// there.
    /// </summary>
    GameObject Find(string path) { return Commands.Find(S, path, g => true); }

    string Txt(string path) { return Find(path).GetComponent<Text>().text; }

    bool Shown(string path) { return Find(path) != null; }

    Game.GameMode Mode { get { return S.Game.getGameMode(); } }

    /// <summary>Lays out the dealt game as won but for the kings of hearts and spades, face up on
    /// columns 6 and 7 (with the game's own anchor methods, as its TestAnimationInit does).</summary>
    void NearWin()
    {
        // Clears all 13 anchors; anchors 6 to 12 are the columns, and their hidden counts are
        // zeroed so no face-down card is left.
        for (int a = 0; a < 13; a++)
        {
            while (Anchor(a).getCardCount() > 0) Anchor(a).popCard();
            if (a >= 6) Anchor(a).setHiddenCount(0, false);
        }
        // Each suit goes ace to king onto its foundation, anchor 2 + suit, except the kings of
        // suits 0 and 1, which go onto anchors 6 and 7.
        for (int s = 0; s < 4; s++)
            for (int v = 1; v <= 13; v++)
            {
                // Values run 1 to 13, so each of the 52 cards is picked exactly once.
                Card c = S.Cards.First(x => x.getValue() == v && x.getSuit() == s);
                c.setHidden(false);
                (v == 13 && s < 2 ? Anchor(6 + s) : Anchor(2 + s)).addCard(c);
            }
        C.Settle();
    }

    /// <summary>Plays the last two kings home 5 s apart and waits for what follows the win.</summary>
    void WinFromNearWin(Func<bool> until)
    {
        // The two taps 5 s apart are what make the victory screen show 2 moves and a time of
        // "00:05".
        NearWin();
        Run("tap 6", "wait 5", "tap 7");
        // Polls at most 30 one-second waits; the assert below fails the test if the awaited state
        // never came.
        for (int i = 0; i < 30 && !until(); i++) Run("wait 1");
        Assert.True(until());
    }

    /// <summary>The local player's own entry on a leaderboard, as the service sends it.</summary>
    string Own(string board)
    {
        string json = null;
        // Board, two zeros and false are passed as the test needs them; the answer arrives only
        // through the callback.
        IvyCloud.Instance.RequestCloudLeaderBoardsData(board, 0, 0, false, j => json = j);
        // The callback runs during the driver's steps; if it has not run within these two, the
        // method returns null.
        Driver.Step(2);
        return json;
    }

    // ---- played through the host ----

    [Fact]
    public void CalendarShowsTheMonthWithCrownsAndOpensItsPages()
    {
        // Last month gets one crown on PastDay and a count of 1.
        Player(d => { d.crowns[PastDay - 1] = 1; d.count = 1; });
        Run("click Daily");
        Assert.True(S.DailyDlg.gameObject.activeSelf);
        Assert.True(S.DailyDlg.startPage.gameObject.activeSelf);   // today is not solved yet
        Assert.Equal(MonthName(Today), Txt("DailyDlg/Month"));
        // Days before today are drawn On, today Select and later days Off; Off cells show the
        // number directly under Off, while the others show it under their state's Day child.
        int days = DateTime.DaysInMonth(Today.Year, Today.Month);
        for (int day = 1; day <= days; day++)
        {
            string state = day < Today.Day ? "On" : day == Today.Day ? "Select" : "Off";
            Assert.True(Shown(Cell(Today, day) + "/" + state), day + " " + state);
            Assert.Equal(day.ToString(), Txt(Cell(Today, day) + (state == "Off" ? "/Off" : "/" + state + "/Day")));
        }
        // The grid has 42 cells, six weeks of seven days; those outside the month stay None, so a
        // 30-day month leaves 12.
        Assert.Equal(42 - days, S.DailyDlg.items.Count(i => i.curState == DailyItem.State.None));
        Assert.Equal(Today.Day.ToString(), Txt("DailyDlg/CurDay"));
        // Today's page offers Play, not Replay, and shows the Today mark.
        Assert.True(Shown("DailyDlg/Today") && Shown("DailyDlg/Play") && !Shown("DailyDlg/Replay"));

        Run("click Start");
        Assert.False(S.DailyDlg.startPage.gameObject.activeSelf);

        Run("click LeftArrow");             // last month: every day open, the solved one with its crown
        Assert.Equal(MonthName(Prev), Txt("DailyDlg/Month"));
        Assert.Equal(Cell(Prev, PastDay), DayCell(PastDay));     // laid out from its 1st
        // One crown shows only the A mark; the B mark belongs to a second crown.
        Assert.True(Shown(DayCell(PastDay) + "/Solved/A") && !Shown(DayCell(PastDay) + "/Solved/B"));
        Run("click " + DayCell(PastDay));
        // Selecting a solved day swaps its look to SolveSelect/C.
        Assert.True(Shown(DayCell(PastDay) + "/SolveSelect/C"));
        Assert.Equal(PastDay.ToString(), Txt("DailyDlg/CurDay"));
        Assert.Equal(MonthName(Prev), Txt("DailyDlg/CurMonth"));
        Assert.True(!Shown("DailyDlg/Today") && !Shown("DailyDlg/Play") && Shown("DailyDlg/Replay"));
        Assert.StartsWith("Solved.", Txt("DailyDlg/Content"));
        Run("click RankList");              // that day's rankings
        // The rank list's date is the year mod 100, the month and the day, all without padding.
        Assert.Equal(Prev.Year % 100 + "/" + Prev.Month + "/" + PastDay, Txt("RankListDlg/Date"));
        Run("click RankListDlg/Close", "click LeftArrow");             // no earlier month
        Assert.Equal(MonthName(Prev), Txt("DailyDlg/Month"));
        Run("click RightArrow");
        Assert.Equal(MonthName(Today), Txt("DailyDlg/Month"));

        // Each page opened from the calendar is checked open and then closed by its own button.
        Run("click Help");
        Assert.True(S.DailyDlg.helpPop.gameObject.activeSelf);
        Run("click Continue");
        Assert.False(S.DailyDlg.helpPop.gameObject.activeSelf);
        Run("click HowToEarn");
        Assert.True(S.DailyDlg.howToEarn.gameObject.activeSelf);
        Run("click HowToEarn/OK");
        Assert.False(S.DailyDlg.howToEarn.gameObject.activeSelf);
        Run("click TrophyRoom");
        Assert.True(S.TrophyRoomDlg.gameObject.activeSelf);
        Run("click TrophyRoomDlg/Close", "click RankList");
        Assert.True(S.RankListDlg.gameObject.activeSelf);
        Run("click RankListDlg/Close", "click DailyDlg/Close");
        Assert.False(S.DailyDlg.gameObject.activeSelf);
        // No error was logged during the whole run.
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void DailyGameGivesTheSameDealForTheSameDateWithItsOptionsAndQuitDialog()
    {
        // An empty record for last month, so LeftArrow can reach it.
        Player(d => { });
        Run("click Daily", "click StartPlay");
        Assert.Equal(Game.GameMode.Daily, Mode);
        Assert.True(S.QuitDaily.gameObject.activeSelf);
        // Snapshot of the deal; the stock holds 24 cards, the 52 minus the 28 dealt to the seven
        // columns.
        string deal = Cards();
        Assert.Equal(24, Anchor(0).getCardCount());

        // Turns a stock card first, so that PlayAgain has a move to undo; the move counter must
        // read 0 afterwards.
        Run("tap 0", "click Game");         // daily options: play again deals the same cards afresh
        Assert.True(S.DailyOptionDlg.gameObject.activeSelf);
        Run("click PlayAgain");
        Assert.Equal(deal, Cards());
        Assert.Equal("0", S.MoveText.text);
        Run("click Game", "click DailyOptionDlg/Resume");
        Assert.False(S.DailyOptionDlg.gameObject.activeSelf);
        // Exit in the options opens the quit dialog; resuming from it and closing the options must
        // leave both closed and the game still in Daily mode.
        Run("click Game", "click DailyOptionDlg/Exit");
        Assert.True(S.DailyQuitDlg.gameObject.activeSelf);
        Run("click DailyQuitDlg/Resume", "click DailyOptionDlg/Close");
        Assert.False(S.DailyQuitDlg.gameObject.activeSelf || S.DailyOptionDlg.gameObject.activeSelf);
        Assert.Equal(Game.GameMode.Daily, Mode);

        Run("click QuitDaily", "click DailyQuitDlg/Exit");      // leave: the calendar, today selected
        Assert.Equal(Game.GameMode.None, Mode);
        Assert.True(S.DailyDlg.gameObject.activeSelf && !S.DailyOptionDlg.gameObject.activeSelf);
        Assert.Equal(Today.Day.ToString(), Txt("DailyDlg/CurDay"));
        Run("click Play");
        Assert.Equal(deal, Cards());

        Run("click QuitDaily", "click DailyQuitDlg/Exit", "click LeftArrow");
        // A past day's deal must differ from today's.
        Run("click " + DayCell(PastDay), "click Play");
        Assert.Equal(Game.GameMode.Daily, Mode);
        Assert.NotEqual(deal, Cards());      // another date, another deal

        // Made again from the date alone (no stored deal left), on the next launch.
        string name = "Solitaire" + Today.ToString(Global.format) + "True.txt";
        // The stored deal of today is deleted from both places, so the next launch has to build it
        // from the date alone.
        File.Delete(Path.Combine(Application.streamingAssetsPath, "Solitaire", name));
        File.Delete(Path.Combine(Application.persistentDataPath, "Daily", name));
        Restart();
        Run("click Daily", "click StartPlay");
        Assert.Equal(deal, Cards());
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void WinningADailyGivesCrownsCountsTheCupSubmitsAndShowsTheVictory()
    {
        Player(d => { });
        // Zed's entries set the best values: 999999 points, 1 move and 1 second, shown below as
        // "00:01".
        IvyCloud.AddOtherPlayer("Zed", "high_" + LeaderboardIndex(Today), 999999);
        IvyCloud.AddOtherPlayer("Zed", "few_" + LeaderboardIndex(Today), 1);
        IvyCloud.AddOtherPlayer("Zed", "short_" + LeaderboardIndex(Today), 1);
        // The red point is lit while today's daily is unsolved; it must be off after the win.
        Assert.True(S.BottomPanel.redPoint.activeSelf);
        Run("click Daily", "click StartPlay");
        WinFromNearWin(() => S.DailyVictoryDlg.gameObject.activeSelf);

        // The final score is read from the board, so the victory screen and the leaderboards are
        // compared with the game's own value.
        string score = S.ScoreText.text;
        Assert.Equal(Today.Year % 100 + "/" + Today.Month + "/" + Today.Day, Txt("DailyVictoryDlg/Date"));
        Assert.Equal(score, Txt("DailyVictoryDlg/Score"));
        Assert.Equal("2", Txt("DailyVictoryDlg/Moves"));
        Assert.Equal("00:05", Txt("DailyVictoryDlg/Time"));
        Assert.Equal("999999", Txt("DailyVictoryDlg/BestScore"));
        Assert.Equal("1", Txt("DailyVictoryDlg/BestMoves"));
        Assert.Equal("00:01", Txt("DailyVictoryDlg/BestTime"));
        // The player's entry on each board carries their result: the score on the high and first
        // boards, 2 moves on few and 5 seconds on short.
        Assert.Contains("\"s\":" + score, Own("high_" + LeaderboardIndex(Today)));
        Assert.Contains("\"s\":" + score, Own("first_" + LeaderboardIndex(Today)));
        Assert.Contains("\"s\":2}", Own("few_" + LeaderboardIndex(Today)));       // a first result is sent
        Assert.Contains("\"s\":5}", Own("short_" + LeaderboardIndex(Today)));

        Assert.True(S.DailyDlg.gameObject.activeSelf);          // today: two crowns
        // Either form passes because today's cell may also be the selected one.
        Assert.True(Shown(Cell(Today, Today.Day) + "/Solved/B") || Shown(Cell(Today, Today.Day) + "/SolveSelect/D"));
        // This month's count and the total both start at 1 after the first win.
        Assert.Equal(": 1", Txt("DailyDlg/MonthCount"));
        Assert.Equal(": 1", Txt("DailyDlg/Total"));
        Assert.False(S.BottomPanel.redPoint.activeSelf);

        Run("click DailyVictoryDlg/Close", "click LeftArrow");
        Run("click " + DayCell(PastDay), "click Play");
        WinFromNearWin(() => S.DailyVictoryDlg.gameObject.activeSelf);
        // RePlay must deal the same past day again, not today.
        Run("click DailyVictoryDlg/RePlay");    // replayed from the victory: still that day of last month
        WinFromNearWin(() => S.DailyVictoryDlg.gameObject.activeSelf);
        Assert.Equal(Prev.Year % 100 + "/" + Prev.Month + "/" + PastDay, Txt("DailyVictoryDlg/Date"));
        Run("click DailyVictoryDlg/Ranking");
        Assert.Equal(Prev.Year % 100 + "/" + Prev.Month + "/" + PastDay, Txt("RankListDlg/Date"));
        Run("click RankListDlg/Close", "click DailyVictoryDlg/Close");
        // Still 1, since the past day belongs to last month's record.
        Assert.Equal(": 1", Txt("DailyDlg/MonthCount"));
        Run("click LeftArrow");                 // a past day: one crown, last month's count
        Assert.True(Shown(DayCell(PastDay) + "/Solved/A") || Shown(DayCell(PastDay) + "/SolveSelect/C"));
        Assert.Equal(": 1", Txt("DailyDlg/MonthCount"));
        // The total counts both months' wins: today's and the past day's, 1 + 1.
        Assert.Equal(": 2", Txt("DailyDlg/Total"));

        // The result survives a relaunch, and with today solved the start page stays closed.
        Restart();                          // kept
        Run("click Daily");
        Assert.True(Shown(Cell(Today, Today.Day) + "/Solved/B") || Shown(Cell(Today, Today.Day) + "/SolveSelect/D"));
        Assert.False(S.DailyDlg.startPage.gameObject.activeSelf);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void TrophyRoomShowsATilePerMonthWithItsCup()
    {
        // Last month has 28 crowns, a count of 28 and a gold cup (3).
        Player(d => { for (int i = 0; i < 28; i++) d.crowns[i] = 1; d.count = 28; d.cup = 3; });
        LocalDB.deleteStartMonth();             // a player since the month before, with no record for it
        LocalDB.updateStartMonth(Prev.AddMonths(-1));
        Run("click Daily", "click Start", "click TrophyRoom");
        // Tiles run from the start month onward: 0 is the month before last, 1 last month, 2 this
        // month.
        TrophyItem[] t = S.TrophyRoomDlg.items;
        Assert.Equal(TrophyItem.State.None, t[0].curstate);      // an empty tile
        // Cup 3 picks both the crown_3 sprite and the TrophyBg3 background.
        Assert.Equal("crown_3", t[1].crown.sprite.name);         // last month: gold
        Assert.Equal("TrophyBg3", t[1].bg.sprite.name);
        Assert.Equal(MonthName(Prev), Txt("Trophy1/Month"));
        Assert.True(Shown("Trophy2/Ing/Content"));              // this month, no cup yet, selected
        Assert.Equal("crown_0", t[2].crown.sprite.name);
        Assert.Equal(MonthName(Today), Txt("Trophy2/Month"));
        // No tile after this month's shows the in-progress mark.
        Assert.All(t.Skip(3), i => Assert.False(i.ing.activeSelf));
        Assert.True(Shown("Trophy2/Bound"));
        Assert.Equal("crown_0", S.TrophyRoomDlg.crown.sprite.name);
        // With no wins yet this month, 7 more are needed for the first cup.
        Assert.Contains("Win 7 more", Txt("TrophyRoomDlg/Content"));

        Run("click Trophy0");                   // the empty tile takes no tap
        Assert.True(Shown("Trophy2/Bound"));
        // Selecting last month's tile moves the bound from this month's tile to it and shows that
        // month's cup, name and "28 of" its number of days.
        Run("click Trophy1");
        Assert.True(Shown("Trophy1/Bound") && !Shown("Trophy2/Bound"));
        Assert.Equal("crown_3", S.TrophyRoomDlg.crown.sprite.name);
        Assert.Equal(MonthName(Prev), Txt("TrophyRoomDlg/Month"));
        Assert.Contains("28 of " + DateTime.DaysInMonth(Prev.Year, Prev.Month), Txt("TrophyRoomDlg/Content"));
        // Calendar closes the trophy room and returns to the daily dialog.
        Run("click Calendar");
        Assert.False(S.TrophyRoomDlg.gameObject.activeSelf);
        Assert.True(S.DailyDlg.gameObject.activeSelf);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void PlayerNameGoesToTheLeaderboardAndTheRankListShowsItsTabs()
    {
        // Start without KnownPlayer, so the name dialog opens on launch.
        Start();
        // "Bob" is taken, so entering it must be refused.
        IvyCloud.AddOtherPlayer("Bob");
        int b = LeaderboardIndex(Today);
        IvyCloud.AddOtherPlayer("Zed", "high_" + b, 500);
        IvyCloud.AddOtherPlayer("Zed", "first_" + b, 300);
        IvyCloud.AddOtherPlayer("Zed", "few_" + b, 90);
        IvyCloud.AddOtherPlayer("Zed", "short_" + b, 75);
        Assert.True(S.InputNameDlg.gameObject.activeSelf);
        Run("type Input Bob", "click Enter");           // held by another player
        // The refusal keeps the dialog open and shows its tip.
        Assert.True(S.InputNameDlg.gameObject.activeSelf && S.InputNameDlg.tip.activeSelf);
        Run("type Input Ann", "click Enter");
        Assert.False(S.InputNameDlg.gameObject.activeSelf);
        string name = null;
        // The name is read back from the service after two steps, proving it was sent.
        NetManager.RequestName(n => name = n);
        Driver.Step(2);
        Assert.Equal("Ann", name);

        Run("click Daily", "click Start", "click RankList");
        Assert.True(S.RankListDlg.gameObject.activeSelf);
        Assert.Equal(Today.Year % 100 + "/" + Today.Month + "/" + Today.Day, Txt("RankListDlg/Date"));
        // Row 1 is Zed's 500 and row 2 is empty, shown as "----"; the player has no score, so
        // MyScore also shows "----".
        Assert.Equal("Zed", Txt("Row1/Name"));
        Assert.Equal("500", Txt("Row1/Score"));
        Assert.Equal("----", Txt("Row2/Name"));
        Assert.Equal("----", Txt("MyScore/Score"));
        // Zed's 75 seconds on the short board are shown as minutes and seconds, 01:15; the
        // player's missing time shows "--:--".
        Assert.Equal("01:15", Txt("RankListDlg/BestTime"));
        Assert.Equal("--:--", Txt("RankListDlg/MyTime"));
        RankListDlg r = S.RankListDlg;
        // Each tab is switched on and then back to high score before its table arrives; after the
        // steps, row 1 must still show the high score table's 500.
        foreach (Toggle tab in new[] { r.firstGameTg, r.fewestMovesTg })
        {
            tab.isOn = true;
            r.highScoreTg.isOn = true;              // back before the tab's table came in
            Driver.Step(2);
            Assert.Equal("500", Txt("Row1/Score"));
        }
        Run("click FirstGameTab");
        Assert.Equal("300", Txt("Row1/Score"));
        Run("click FewestMovesTab");
        Assert.Equal("90", Txt("Row1/Score"));
        // The fewest-moves tab relabels the column "Moves" and shows MyMoves in place of MyScore.
        Assert.Equal("Moves", Txt("RankListDlg/Column"));
        Assert.True(Shown("MyMoves") && !Shown("MyScore"));
        Run("click HighScoreTab");
        Assert.Equal("500", Txt("Row1/Score"));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void AdsBannerShareRateAndExitReachTheSdk()
    {
        KnownPlayer();
        Start();
        // The SDK records each call as a string in this list, in call order.
        List<string> calls = RiseSdk.Instance.Calls;
        Func<int> ads = () => calls.Count(c => c == "ShowAd passlevel");
        // The banner is shown on start with the argument 4.
        Assert.Contains("ShowBanner 4", calls);
        Run("wait 2");
        Assert.Equal(0, ads());             // not after the first deal
        // A new game and a restart each show one more ad.
        Run("click Game", "click StartNewGame", "wait 2");
        Assert.Equal(1, ads());
        Run("click Game", "click RestartGame", "wait 2");
        Assert.Equal(2, ads());

        // A 9-second pause shows no ad and an 11-second one does, so the limit lies between them.
        Run("pause", "wait 9", "resume");
        Assert.Equal(2, ads());
        Run("pause", "wait 11", "resume");  // more than 10 s away
        Assert.Equal(3, ads());

        // Share goes out to the SDK; closing the dialog it opens returns to the board.
        Run("click Setting", "click SettingDlg/Share");
        Assert.Contains("Share", calls);
        Run("click GetNewCardDlg/Close", "click SettingDlg/Close");
        // Winning the normal game opens the new record dialog.
        WinFromNearWin(() => S.NewRecordDlg.gameObject.activeSelf);
        // Going from the rating prompt to rate sends "Rate", and the new game started from the
        // record dialog shows the fourth ad.
        Run("click NewRecordDlg/StartNewGame", "click EvaluateDlg/Go", "wait 2");
        Assert.Contains("Rate", calls);
        Assert.Equal(4, ads());

        // Confirming exit sends "OnExit" as the last call and quits the driver.
        Run("click Setting", "click SettingDlg/Exit", "click QuitDlg/OK");
        Assert.Equal("OnExit", calls.Last());
        Assert.True(Driver.HasQuit);
        Assert.Empty(Driver.Errors);
    }

    // ---- the rules they rest on ----

    [Fact]
    public void NetManagerSubmitsAboveTheLoadedBestLoadsTheTablesAndCancels()
    {
        Start();
        IvyCloud.AddOtherPlayer("Zed", "high_5", 300);
        // Names the player Ann, so her entries show up in the loaded tables.
        NetManager.SubmitName("Ann", ok => { });
        Driver.Step(2);

        List<bool> done = new List<bool>();
        // The callback is called once for each of the three tables, with true only when the last
        // one is in.
        NetManager.LoadRankingData(5, 0, done.Add);
        Driver.Step(3);
        Assert.Equal(new[] { false, false, true }, done);   // done once all three tables are in
        // index holds the day whose tables were loaded last.
        Assert.Equal(5, NetManager.index);
        NetManager.Submit(5, 500, 80, 90);      // above the loaded best (none yet): sent
        Driver.Step(2);
        Assert.Contains("\"s\":500", Own("high_5"));
        NetManager.LoadRankingData(5, 0, done.Add);
        Driver.Step(3);
        // Rows are [row, column] as rank, name and value; row 0 holds the player's own entry,
        // ranked rows start at 1, and empty rows show "----".
        string[,] h = NetManager.highScoreRankInfo;
        Assert.Equal(new[] { "1", "Ann", "500" }, new[] { h[0, 0], h[0, 1], h[0, 2] });
        Assert.Equal(new[] { "1", "Ann", "500" }, new[] { h[1, 0], h[1, 1], h[1, 2] });
        Assert.Equal(new[] { "2", "Zed", "300" }, new[] { h[2, 0], h[2, 1], h[2, 2] });
        Assert.Equal("----", h[3, 1]);
        NetManager.Submit(5, 200, 80, 90);      // below the player's best: not sent
        Driver.Step(2);
        Assert.Contains("\"s\":500", Own("high_5"));
        // Above the player's best of 500, so it is sent.
        NetManager.Submit(5, 700, 80, 90);
        Driver.Step(2);
        Assert.Contains("\"s\":700", Own("high_5"));
        NetManager.Submit(6, 400, 70, 80);      // another day's tables: loaded first, then sent
        // Four steps, as the tables of day 6 are loaded before the score goes out.
        Driver.Step(4);
        Assert.Contains("\"s\":400", Own("high_6"));

        List<bool> first = new List<bool>(), second = new List<bool>();
        NetManager.LoadRankingData(5, 0, first.Add);
        NetManager.LoadRankingData(5, 2, second.Add);       // a new load drops the answers of the last
        NetManager.CancleLoadRankingData();                 // tables not loaded yet show placeholders
        // After the cancel, unloaded rows show "----" for score and moves and "--:--" for time.
        Assert.Equal("----", NetManager.highScoreRankInfo[1, 2]);
        Assert.Equal("----", NetManager.fewestMovesRankInfo[1, 2]);
        Assert.Equal("--:--", NetManager.bestTimeRankInfo[1, 2]);
        Driver.Step(3);
        // The first load's callback never runs; the second's runs once, with true.
        Assert.Empty(first);
        Assert.Equal(new[] { true }, second);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void DailyWinsCrownOnlyTheFirstWinOfADayAndGiveCupsAt7_14And28()
    {
        // No record for last month; the records are those the game itself keeps.
        Player();
        Run("click Daily", "click StartPlay");
        // This month's record, the last one in the list.
        DailyOfMonthData d = Global.dailydata.Last();
        int other = Today.Day == 1 ? 2 : 1;
        // Sets the month's count before each win, so each win shows which cup the count reached;
        // the chosen day is stored as the day being played.
        Action<int, int> win = (day, count) =>
        {
            d.count = count;
            LocalDB.updateInDailyDay(day);
            // A victory still open is closed through RePlay, which deals that day again.
            if (S.DailyVictoryDlg.gameObject.activeSelf) Run("click DailyVictoryDlg/RePlay");
            WinFromNearWin(() => S.DailyVictoryDlg.gameObject.activeSelf);
        };
        // The first win of today gives two crowns, raises the count from 6 to 7, reaches cup 1 and
        // counts 1 in the total.
        win(Today.Day, 6);
        Assert.Equal(new[] { 2, 7, 1, 1 }, new[] { d.crowns[Today.Day - 1], d.count, d.cup, LocalDB.getDailyTotalCount() });
        string first = Own("first_" + LeaderboardIndex(Today));
        win(Today.Day, 7);                  // the same day again: no crown, count or first-game score
        Assert.Equal(new[] { 2, 7, 1, 1 }, new[] { d.crowns[Today.Day - 1], d.count, d.cup, LocalDB.getDailyTotalCount() });
        Assert.Equal(first, Own("first_" + LeaderboardIndex(Today)));
        // A day other than today gets one crown; a count from 13 to 14 gives cup 2.
        win(other, 13);                     // another day: one crown
        Assert.Equal(new[] { 1, 14, 2 }, new[] { d.crowns[other - 1], d.count, d.cup });
        // Clearing the crown makes the next win on that day count as a first win again.
        d.crowns[other - 1] = 0;
        win(other, 27);
        Assert.Equal(new[] { 28, 3 }, new[] { d.count, d.cup });
        d.crowns[other - 1] = 0;
        // The cup follows the count: from 5 to 6 falls below 7, so there is no cup.
        win(other, 5);
        Assert.Equal(new[] { 6, 0 }, new[] { d.count, d.cup });
        Restart();
        // The count and the total, 4 (today once, the other day three times), are kept across a
        // relaunch.
        Assert.Equal(6, Global.dailydata.Last().count);
        Assert.Equal(4, LocalDB.getDailyTotalCount());
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void DailyMonthDataIsKeptWithEveryFieldAndANewMonthAddsARecord()
    {
        Start();
        KnownPlayer();
        PlayerPrefs.SetInt("DailyPush", 1);     // the reminder opens the calendar on a new day
        // Crowns 0 and 30 are set, the first and the last of the 31 slots.
        Global.dailydata.Add(new DailyOfMonthData { year = Prev.Year, month = Prev.Month, count = 15, cup = 2 });
        Global.dailydata[0].crowns[0] = 1;
        Global.dailydata[0].crowns[30] = 2;
        Global.SaveDailyOfMonthData();
        LocalDB.deleteStartMonth();
        LocalDB.updateStartMonth(Prev);
        // Storing last month as the calendar's month makes this launch a new month.
        LocalDB.updateDailyMonth(Prev.Month);
        Restart();                              // this month: the calendar adds its record
        // The calendar opens by itself and shows this month's name.
        Assert.True(S.DailyDlg.gameObject.activeSelf);
        Assert.Equal(MonthName(Today), Txt("DailyDlg/Month"));
        Restart();
        Assert.Equal(2, Global.dailydata.Count);
        DailyOfMonthData p = Global.dailydata[0], t = Global.dailydata[1];
        // Every field comes back; crowns always has 31 slots, whatever the month's length.
        Assert.Equal(new[] { Prev.Year, Prev.Month, 15, 2, 31, 1, 2 }, new[] { p.year, p.month, p.count, p.cup, p.crowns.Length, p.crowns[0], p.crowns[30] });
        // The new month's record starts with no count, no cup and no crowns.
        Assert.Equal(new[] { Today.Year, Today.Month, 0, 0, 31, 0 }, new[] { t.year, t.month, t.count, t.cup, t.crowns.Length, t.crowns.Sum() });
        CultureInfo was = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");     // today's check kept in one language,
        // The date is stored while the culture is German and read back under American English, so
        // it must not depend on the culture.
        LocalDB.updatePreDate(Today);
        CultureInfo.CurrentCulture = new CultureInfo("en-US");     // the next launch in another
        Restart();
        // The culture is restored before the asserts, so a failure cannot leave it changed for
        // other tests.
        CultureInfo.CurrentCulture = was;
        Assert.Equal(Today, LocalDB.preDate);
        // Today was already checked, so the calendar does not open again.
        Assert.False(S.DailyDlg.gameObject.activeSelf);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void WinnableDealIsWonByPlayingTheGamesOwnMoves()
    {
        KnownPlayer();
        Start();
        // WinningDeal switches the game to Winning mode with a newly dealt layout.
        Run("click Game", "click WinningDeal");
        Assert.Equal(Game.GameMode.Winning, Mode);
        // The solver works from the dealt layout and must find a line that wins.
        List<int[]> moves = new Solver(S).Solve();
        Assert.NotNull(moves);
        foreach (int[] m in moves)
        {
            // Kinds 1 and 3 take their card from the stock.
            bool stock = m[0] == 1 || m[0] == 3;
            if (stock)                      // turn the stock until the card is on the waste
                for (int i = 0; i < 60 && Code(Anchor(1), -1) != m[2]; i++) Run("tap 0");
            // Stock moves start from the waste, anchor 1; column moves from anchor 6 + column.
            int from = stock ? 1 : 6 + m[1];
            // Kind 2 drags from its run's index; all other kinds take the top card.
            int at = m[0] == 2 ? m[2] : Anchor(from).getCardCount() - 1;
            int card = Code(Anchor(from), at);
            // For a home move, the foundation among anchors 2 to 5 whose size equals the card's
            // value index and, unless it is an ace, whose top is of the same suit; card 15 (suit
            // 1, index 2) needs two cards of suit 1.
            int to = m[0] < 2 ? Enumerable.Range(2, 4).First(f => Anchor(f).getCardCount() == card % 13
                && (card % 13 == 0 || Code(Anchor(f), -1) / 13 == card / 13)) : 6 + m[3];
            Run("drag " + from + " " + at + " " + to);
            // The moved card must now be among the cards of the target anchor.
            Assert.Contains(card, Anchor(to).getAllCards().Take(Anchor(to).getCardCount()).Select(c => c.getSuit() * 13 + c.getValue() - 1));
        }
        // The solver stops once every card is face up, so AutoCollect has to finish the game.
        Run("click AutoCollect");
        for (int i = 0; i < 20 && !S.NewRecordDlg.gameObject.activeSelf; i++) Run("wait 1");
        Assert.True(S.Game.isWin());
        Assert.True(S.NewRecordDlg.gameObject.activeSelf);
        Assert.Empty(Driver.Errors);
    }

    static int Code(CardAnchor a, int i)
    {
        // -1 stands for an empty anchor.
        if (a.getCardCount() == 0) return -1;
        // A negative index reads the top card.
        Card c = a.getAllCards()[i < 0 ? a.getCardCount() - 1 : i];
        // Suit * 13 + value - 1: the ace of suit 0 is 0 and the king of suit 3 is 51.
        return c.getSuit() * 13 + c.getValue() - 1;
    }

    /// <summary>
    /// A plain depth-first Klondike solver over the layout the game dealt (1-card draw, unlimited
    /// redeals, so any stock or waste card can be turned up). A move is {kind, column, index or card,
    /// column}: 0 column top home, 1 stock card home, 2 column run from index to a column, 3 stock card
    /// to a column. Cards are suit * 13 + value - 1.
    /// </summary>
    class Solver
    {
        /// <summary>
        /// Columns hold codes from bottom to top, and hidden counts the face-down cards at each
        /// column's bottom.
        /// </summary>
        readonly List<int>[] cols = new List<int>[7];
        /// <summary>
        /// home[s] is how many cards of suit s are home, which is also the value index of the next
        /// card that fits there.
        /// </summary>
        readonly int[] hidden = new int[7], home = new int[4];
        /// <summary>
        /// Every stock and waste card, playable in any order because of the unlimited redeals.
        /// </summary>
        readonly List<int> talon = new List<int>();
        /// <summary>
        /// Keys of every layout tried so far, never cleared during a solve.
        /// </summary>
        readonly HashSet<string> seen = new HashSet<string>();
        readonly List<int[]> moves = new List<int[]>();

        public Solver(SceneBuilder s)
        {
            // Only the first getCardCount cards of each anchor are read.
            Func<CardAnchor, List<int>> cards = a => a.getAllCards().Take(a.getCardCount()).Select(c => c.getSuit() * 13 + c.getValue() - 1).ToList();
            for (int i = 0; i < 7; i++)
            {
                cols[i] = cards(s.Anchors[6 + i]);
                hidden[i] = s.Anchors[6 + i].getHiddenCount();
            }
            // Reversed into drawing order.
            talon.AddRange(Enumerable.Reverse(cards(s.Anchors[0])));     // in drawing order
        }

        public List<int[]> Solve() { return Search() ? moves : null; }

        static bool Fits(int card, List<int> col)
        {
            // An empty column takes only a king, value index 12.
            if (col.Count == 0) return card % 13 == 12;
            int top = col[col.Count - 1];
            // The top must be one value higher and of the other colour by suit parity; card 24
            // (suit 1, index 11) fits on 12 (suit 0, index 12).
            return top % 13 == card % 13 + 1 && top / 13 % 2 != card / 13 % 2;
        }

        /// <summary>
        /// When home[2] is 4, card 2 * 13 + 4 = 30 fits.
        /// </summary>
        bool Home(int card) { return home[card / 13] == card % 13; }

        bool Safe(int card)
        {
            int v = card % 13, s = card / 13;
            // Aces and twos are always safe; any other card only once both suits of the other
            // parity have at least its value index home, so no lower card of the other colour
            // still needs it.
            return v <= 1 || (home[(s + 1) % 4] >= v && home[(s + 3) % 4] >= v);
        }

        bool Search()
        {
            if (hidden.All(h => h == 0)) return true;        // every card face up: auto-collect finishes
            // The key sorts the columns and the talon, so layouts differing only in column or
            // talon order count once; past 100000 keys, or on a repeat, the branch fails.
            if (seen.Count > 100000 || !seen.Add(string.Join(";", cols.Select((c, i) => hidden[i] + ":" + string.Join(",", c)).OrderBy(x => x))
                + "|" + string.Join(",", talon.OrderBy(x => x)) + "|" + string.Join(",", home))) return false;
            List<int[]> next = new List<int[]>();
            for (int i = 0; i < 7; i++)
                if (cols[i].Count > 0 && Home(cols[i][cols[i].Count - 1])) next.Add(new[] { 0, i, 0, 0 });
            foreach (int c in talon) if (Home(c)) next.Add(new[] { 1, 0, c, 0 });
            // A card home that no other card can need any more is the only move tried.
            int[] safe = next.FirstOrDefault(m => Safe(m[0] == 0 ? cols[m[1]][cols[m[1]].Count - 1] : m[2]));
            // With a safe move found, only it is tried from this layout.
            if (safe != null) next = new List<int[]> { safe };
            else
            {
                // Stock-to-home moves are dropped here, since the talon loop below adds them
                // again.
                next.RemoveAll(m => m[0] == 1);
                for (int i = 0; i < 7; i++)
                    for (int j = 0; j < 7; j++)
                    {
                        // b is the first face-up card; the whole face-up run moves.
                        int b = hidden[i];
                        // A run starting at the column's bottom is not moved into an empty column,
                        // which would change nothing.
                        if (j != i && b < cols[i].Count && Fits(cols[i][b], cols[j]) && (b > 0 || cols[j].Count > 0))
                            next.Add(new[] { 2, i, b, j });
                    }
                foreach (int c in talon)
                {
                    if (Home(c)) next.Add(new[] { 1, 0, c, 0 });
                    for (int j = 0; j < 7; j++)
                        if (Fits(c, cols[j])) { next.Add(new[] { 3, 0, c, j }); if (cols[j].Count == 0) break; }
                }
                for (int i = 0; i < 7; i++)     // part of a run, when the card it uncovers can go home
                    for (int b = hidden[i] + 1; b < cols[i].Count; b++)
                        for (int j = 0; j < 7; j++)
                            if (j != i && Home(cols[i][b - 1]) && cols[j].Count > 0 && Fits(cols[i][b], cols[j])) next.Add(new[] { 2, i, b, j });
            }
            foreach (int[] m in next)
            {
                // at is only used for stock moves, where m[2] is a card; for column moves m[2] is
                // an index.
                int from = m[1], to = m[3], at = talon.IndexOf(m[2]), turned = 0;
                List<int> run = null;
                if (m[0] == 1 || m[0] == 3) talon.RemoveAt(at);
                else
                {
                    // Kind 0 takes the top card; kind 2 takes everything from index m[2] up.
                    run = cols[from].GetRange(m[0] == 0 ? cols[from].Count - 1 : m[2], m[0] == 0 ? 1 : cols[from].Count - m[2]);
                    cols[from].RemoveRange(cols[from].Count - run.Count, run.Count);
                    // When the last face-up card leaves, the next card is turned up, and turned
                    // records it for the undo.
                    if (cols[from].Count > 0 && hidden[from] == cols[from].Count) { hidden[from]--; turned = 1; }
                }
                // The card moved, or the bottom card of the run.
                int card = run == null ? m[2] : run[0];
                if (m[0] < 2) home[card / 13]++;
                else if (run != null) cols[to].AddRange(run);
                else cols[to].Add(card);
                // The move is kept only if the search from the new layout succeeds; otherwise it
                // is popped and undone.
                moves.Add(m);
                if (Search()) return true;
                moves.RemoveAt(moves.Count - 1);
                // The undo runs in reverse: off the target, then back into the talon at its old
                // index, or back onto the column with its card hidden again.
                if (m[0] < 2) home[card / 13]--;
                else cols[to].RemoveRange(cols[to].Count - (run == null ? 1 : run.Count), run == null ? 1 : run.Count);
                if (run == null) talon.Insert(at, card);
                else { hidden[from] += turned; cols[from].AddRange(run); }
            }
            // No move from this layout leads to a win.
            return false;
        }
    }
}
