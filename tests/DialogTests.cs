// Game options, statistics, high scores, settings, appearance, help, rating, share and quit,
// driven through the host's dialogs, and the rules they rest on: statistics per deal mode, the
// 7-place high-score table and the clock format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using XUtils;
using Xunit;

public class DialogTests : BoardTest
{
    // Stored data to start with (seed) is saved, as the scene's start reads it from disk.
    static void Player(Action seed = null)
    {
        // KnownPlayer runs first, so any key the seed writes replaces the value KnownPlayer left
        // for it; a null seed only saves.
        KnownPlayer();
        seed?.Invoke();
        PlayerPrefs.Save();
    }

    // Puts the dealt cards on the foundations by suit (as TestAnimationInit does), the King of clubs
    // in the stock unless all go home.
    void Home(bool all)
    {
        // Every card on all 13 anchors is collected first, so the foundations can be refilled from
        // scratch whatever the deal was.
        var cards = new List<Card>();
        for (int i = 0; i < 13; i++) while (Anchor(i).getCardCount() > 0) cards.Add(Anchor(i).popCard());
        // Sorting by value puts each suit on its foundation from Ace up to King, the order in
        // which the cards must be laid.
        foreach (Card c in cards.OrderBy(c => c.getValue()))
        {
            // When not all go home, only the King of clubs is held back. It is face down because
            // it sits undrawn in the stock.
            bool last = !all && c.getValue() == Card.KING && c.getSuit() == Card.CLUBS;
            c.setHidden(last);
            (last ? Anchor(0) : Anchor(2 + c.getSuit())).addCard(c, null, 0);
        }
        // Anchor 0 records one hidden card only while the King waits there. Every other anchor is
        // set to none, since all the other cards lie face up on the foundations.
        for (int i = 0; i < 13; i++) Anchor(i).setHiddenCount(i == 0 && !all ? 1 : 0, true);
    }

    // A game one card from its end: draws the King of clubs, lets `seconds` pass, plays it home and
    // waits for the win dialog.
    void Win(int seconds = 2)
    {
        // After Home(false) the stock holds just the King of clubs. "tap 0" draws it, and "tap 1"
        // plays it from where the draw puts it.
        Home(false);
        Run("tap 0", "wait " + seconds, "tap 1");
        // Polls for up to 30 one-second waits and stops at the first of the two dialogs. It
        // asserts nothing, so each caller checks which dialog opened.
        for (int i = 0; i < 30 && !Open(S.NewRecordDlg) && !Open(S.WinDlg); i++) Run("wait 1");
    }

    /// <summary>
    /// Transform.Find returns null for a wrong path, so a bad path ends in a NullReferenceException
    /// rather than an empty string.
    /// </summary>
    static string Txt(Component parent, string path) { return parent.transform.Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// The label follows the chosen language: it reads "Donne aléatoire" once French is set.
    /// </summary>
    string Mode { get { return S.BottomPanel.gameMode.Text.text; } }

    // A settings row as shown: "on", "off" or "locked".
    string Sw(string row)
    {
        // The Lock child is checked first, so a locked row reads "locked" whatever its On and Off
        // children show. A row without a Lock child gives null here.
        Transform t = S.SettingDlg.transform.Find(row), lk = t.Find("Lock");
        if (lk != null && lk.gameObject.activeSelf) return "locked";
        // Exactly one of On and Off must be active; a row showing both or neither fails here.
        Assert.NotEqual(t.Find("On").gameObject.activeSelf, t.Find("Off").gameObject.activeSelf);
        return t.Find("On").gameObject.activeSelf ? "on" : "off";
    }

    // A face-down card and the face-up top card of the last column.
    Card Hidden() { return S.Cards.First(c => c.getHidden() && c.getAnchor() == Anchor(12)); }
    /// <summary>
    /// The top card is the last element of getAllCards, at index count minus one.
    /// </summary>
    Card FaceUp() { return Anchor(12).getAllCards()[Anchor(12).getCardCount() - 1]; }

    static string Sprite(Component c) { return c.GetComponent<Image>().sprite.name; }

    [Fact]
    public void GameOptionsRestartTheDealDealNewAndWinnableGamesAndOpenStatisticsAndScores()
    {
        Player();
        Start();
        // Cards() is a snapshot of the deal, compared after the restart (same deal) and after a
        // new game (a different one).
        string deal = Cards();
        Run("tap 0", "click Game");
        Assert.True(S.GameOptionDlg.tapTip.activeSelf && S.GameOptionDlg.close.activeSelf && S.GameOptionDlg.winningDeal.interactable);

        Run("click RestartGame");
        Assert.False(Open(S.GameOptionDlg));
        // The restart keeps the deal but clears the move count.
        Assert.Equal(deal, Cards());
        Assert.Equal("0", S.MoveText.text);
        // Index 23 is the top of the full 24-card stock, refilled by the restart.
        Card top = Anchor(0).getAllCards()[23];      // restarted while it still turns over
        // A single Step starts the card turning, so the restart below lands in the middle of the
        // turn.
        Driver.Tap(top.gameObject);
        Driver.Step();
        S.Game.restartGame();
        C.Settle();
        // After settling, the interrupted card's first child must be inactive, so the half-done
        // turn does not leave it in its turned state.
        Assert.False(top.transform.GetChild(0).gameObject.activeSelf);

        Run("click Game", "click StartNewGame");
        Assert.NotEqual(deal, Cards());
        Assert.Equal(24, Anchor(0).getCardCount());
        Assert.Equal("Random deal", Mode);

        Run("click Game", "click WinningDeal");
        Assert.Equal("Winnable deal", Mode);
        // The false argument counts 1-card games, the deal mode these games use.
        Assert.Equal(5, LocalDB.getPlayCount(false));

        Run("click Game", "click Statistics");
        Assert.True(Open(S.StatisticsDlg));
        Run("click StatisticsDlg/Close", "click Scores");
        Assert.True(Open(S.HighScoreDlg));
        Run("click HighScoreDlg/Close", "click GameOptionDlg/Close");
        Assert.False(Open(S.GameOptionDlg) || Open(S.StatisticsDlg) || Open(S.HighScoreDlg));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void StatisticsShowOverviewAndEachDealModeAndResetOnlyAfterYes()
    {
        Player(() =>
        {
            // 1-card data: 2 wins in 3 games, fastest 125 s, fewest 90 moves, high score 500.
            LocalDB.updateGameWinCount(2, false); LocalDB.updatePlayCount(3, false);
            LocalDB.updateFastestWinTime(125, false); LocalDB.updateFewestMove(90, false); LocalDB.updateHighScore(500, false);
            // 3-card data: 3 games with no wins, fastest 200 s, fewest 80, high 700.
            LocalDB.updatePlayCount(3, true);
            LocalDB.updateFastestWinTime(200, true); LocalDB.updateFewestMove(80, true); LocalDB.updateHighScore(700, true);
        });
        Start();                                    // the deal counts one more 1-card game: 4
        StatisticsDlg d = S.StatisticsDlg;
        string Shown() { return string.Join(" ", d.gameWinText.text, d.playText.text, d.winRateText.text, d.fastestTimeText.text, d.fewestMoveText.text, d.highScoreText.text); }

        Run("click Game", "click Statistics");
        // Overview: 2 wins in 3+1+3 = 7 games gives 28.6%, shown as 29%. Fastest min(125, 200) =
        // 125 s is 02:05, fewest min(90, 80) = 80, and high max(500, 700) = 700.
        Assert.Equal("2 7 29% 02:05 80 700", Shown());
        Run("click Deal1Tab");
        // The 1-card tab counts the new deal: 2 wins in 4 games is 50%, with its own bests 02:05,
        // 90 and 500.
        Assert.Equal("2 4 50% 02:05 90 500", Shown());
        Run("click Deal3Tab");
        // With no 3-card wins, this tab shows placeholders for time and moves and 0 for the score,
        // even though bests were stored.
        Assert.Equal("0 3 0% --:--:-- --- 0", Shown());

        Run("click StatisticsDlg/Reset");
        Assert.True(Open(d.resetDlg));
        // No closes the question and must leave the stored counts as they were.
        Run("click ResetNo");
        Assert.False(Open(d.resetDlg));
        Assert.Equal(2, LocalDB.getGameWinCount(false));

        Run("click StatisticsDlg/Reset", "click ResetYes");
        // Yes also moves the tabs back to the overview.
        Assert.True(d.overviewToggle.isOn);
        Assert.Equal("0 0 0% --:--:-- --- 0", Shown());
        Assert.Equal(0, LocalDB.getPlayCount(true) + LocalDB.getPlayCount(false) + LocalDB.getGameWinCount(false) + LocalDB.getHighScore(true));
        // 999999 is the value stored for "no fastest time", and the dialog shows it as --:--:--.
        Assert.Equal(999999, LocalDB.getFastestWinTime(false));
        Run("click StatisticsDlg/Close", "click StartNewGame", "click Game", "click Statistics");
        Assert.Equal("0 1 0% --:--:-- --- 0", Shown());     // opened again on the overview: the new deal counts
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void HighScoresListTheSevenBestWithTheirTimesAndShareReachesTheSdk()
    {
        Player(() =>
        {
            for (int i = 0; i < 7; i++)
            {
                // Seeds scores 900 down to 300 in steps of 100, each with the time text "day i",
                // so any shifted row can be traced.
                LocalDB.updateRankScore(900 - 100 * i, i);
                LocalDB.updateRankTime("day " + i, i);
            }
        });
        Start();
        Win();
        Assert.True(Open(S.NewRecordDlg));
        // The rank is shown counted from 1, so "1" means the win went above the old 900.
        Assert.Equal("1", S.NewRecordDlg.rankText.text);
        string score = S.NewRecordDlg.scoreText.text;

        Run("click Record");
        Transform[] rows = S.HighScoreDlg.rankList;
        Assert.Equal(score, Txt(rows[0], "Score"));
        DateTime when = DateTime.Parse(Txt(rows[0], "Time"));
        // The new row's time is the moment of the win, checked against the clock with a
        // five-minute margin.
        Assert.True(Math.Abs((DateTime.Now - when).TotalMinutes) < 5);
        for (int i = 1; i < 7; i++)
        {
            // Each old row moves down one: row i now holds the old row i-1, 900 - 100(i-1) = 1000
            // - 100i. The old 300 falls off.
            Assert.Equal((1000 - 100 * i).ToString(), Txt(rows[i], "Score"));
            Assert.Equal("day " + (i - 1), Txt(rows[i], "Time"));
        }

        Run("click HighScoreDlg/Share");
        // Calls records the names of the SDK methods the game invoked.
        Assert.Contains("Share", RiseSdk.Instance.Calls);
        Assert.Empty(Driver.Errors);
    }

    // The switches, their effect and their stored values, kept after a restart.
    [Fact]
    public void SettingSwitchesTakeEffectAndAreKept()
    {
        Player();
        Start();
        Run("wait 2");                               // the music starts a second after the deal
        AudioSource[] audio = S.AudioPlayer.GetComponents<AudioSource>();
        // The last AudioSource is the music, and the others are the sound effects muted below.
        AudioSource music = audio.Last();
        Assert.True(music.isPlaying);

        Run("click Setting");
        Assert.Equal("on on off off on on off", string.Join(" ", Sw("Sound"), Sw("Music"), Sw("3Cards"), Sw("LeftHanded"), Sw("AutoPrompt"), Sw("GameState"), Sw("DailyPush")));
        float settingX = S.BottomPanel.setting.anchoredPosition.x, undoX = S.BottomPanel.undo.anchoredPosition.x;
        // Right-handed, the settings button sits left of the undo button.
        Assert.True(settingX < undoX);

        // GameState is left alone here, so it is missing from the check that follows.
        Run("click Sound", "click Music", "click 3Cards", "click LeftHanded", "click AutoPrompt", "click DailyPush", "click Contact");
        Assert.Equal("off off on on off on", string.Join(" ", Sw("Sound"), Sw("Music"), Sw("3Cards"), Sw("LeftHanded"), Sw("AutoPrompt"), Sw("DailyPush")));
        Assert.True(audio.Take(audio.Length - 1).All(a => a.mute));
        Assert.False(music.isPlaying);
        // The two buttons swap places exactly, each taking the other's former x.
        Assert.Equal(undoX, S.BottomPanel.setting.anchoredPosition.x);      // the bar is mirrored
        Assert.Equal(settingX, S.BottomPanel.undo.anchoredPosition.x);
        // GetInt defaults to -1, so a key that was never written fails the check instead of
        // reading as 0.
        Assert.Equal(new[] { 0, 0, 1, 1, 0, 1 }, new[] { "soundSet", "musicSet", "deal3Soli", "LeftHand", "AutoPrompt", "DailyPush" }.Select(k => PlayerPrefs.GetInt(k, -1)));

        Run("click SettingDlg/Help");
        Assert.True(Open(S.HelpDlg));
        Run("click HelpDlg/Close", "click SettingDlg/Close");
        Assert.False(Open(S.SettingDlg) || Open(S.HelpDlg));

        Run("tap 0");
        // With 3-card dealing on, one tap of the stock moves 3 cards to anchor 1.
        Assert.Equal(3, Anchor(1).getCardCount());
        // With auto prompt off, 25 seconds pass without any hint line printed.
        Assert.DoesNotContain("hint:", Run("wait 25"));

        Restart();                                   // the daily reminder opens the calendar first
        Assert.True(Open(S.DailyDlg));
        Run("click DailyDlg/Close", "wait 2");
        // The music stays silent after the restart because the stored switch is read back.
        Assert.False(S.AudioPlayer.GetComponents<AudioSource>().Last().isPlaying);
        // The left-handed layout is also restored: settings now sits right of undo.
        Assert.True(S.BottomPanel.setting.anchoredPosition.x > S.BottomPanel.undo.anchoredPosition.x);
        Run("click Setting");
        Assert.Equal("off off on on off on", string.Join(" ", Sw("Sound"), Sw("Music"), Sw("3Cards"), Sw("LeftHanded"), Sw("AutoPrompt"), Sw("DailyPush")));
        Run("click AutoPrompt", "click SettingDlg/Close");
        // Switching auto prompt back on brings a hint within 21 seconds of idling.
        Assert.Contains("hint:", Run("wait 21"));
        Run("click Setting", "click GameState");     // the game-mode label goes off
        Assert.Equal("off", Sw("GameState"));
        // With GameState off, closing the dialog prints no line about the mode.
        Assert.DoesNotContain("mode ", Run("click SettingDlg/Close"));
        Assert.Empty(Driver.Errors);
    }

    // Vegas scoring asks whether to deal anew or switch at once, and locks always-winnable.
    [Fact]
    public void VegasScoringSwitchesByNewGameOrAtOnceAndLocksAlwaysWinnable()
    {
        Player();
        Start();
        string deal = Cards();
        Run("click Setting", "click AllWinning");
        Assert.Equal("on", Sw("AllWinning"));
        // With always-winnable on and Vegas off, cumulative Vegas cannot be changed.
        Assert.Equal("locked", Sw("VegasCumulation"));

        Run("click VegasMode");
        Assert.True(Open(S.ChangeModeDlg) && S.ChangeModeDlg.change2Vegas.activeSelf && !S.ChangeModeDlg.change2Standard.activeSelf);
        // ResumeGame switches to Vegas at once on the same deal, and the mode change locks
        // always-winnable.
        Run("click ResumeGame");
        Assert.False(Open(S.ChangeModeDlg));
        Assert.Equal("on locked off", string.Join(" ", Sw("VegasMode"), Sw("AllWinning"), Sw("VegasCumulation")));
        Run("click VegasCumulation");
        Assert.Equal("on", Sw("VegasCumulation"));
        Assert.Equal(1, PlayerPrefs.GetInt("VegasCumulation"));
        Assert.Equal(1, PlayerPrefs.GetInt("vegasSoli"));
        Assert.Equal(deal, Cards());
        // Clicks on a locked row must not change the stored flag.
        Run("click AllWinning");                    // locked: no change
        Assert.True(LocalDB.allwinning);
        Assert.Equal("locked", Sw("AllWinning"));

        Run("click VegasMode");
        Assert.True(S.ChangeModeDlg.change2Standard.activeSelf && !S.ChangeModeDlg.change2Vegas.activeSelf);
        // Leaving Vegas through a new game deals afresh. That deal is winnable because the
        // always-winnable flag was kept on.
        Run("click ChangeModeDlg/StartNewGame");    // back to standard, always-winnable deal
        Assert.False(Open(S.SettingDlg));
        Assert.NotEqual(deal, Cards());
        Assert.Equal("Winnable deal", Mode);
        Assert.Equal("0", S.ScoreText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("vegasSoli"));

        Run("click Setting", "click VegasMode", "click ChangeModeDlg/StartNewGame");
        Assert.Equal("Vegas", Mode);
        // A new Vegas deal starts the score at $-52.
        Assert.Equal("$-52", S.ScoreText.text);
        Run("click Game");
        // The winnable-deal option is disabled while in Vegas.
        Assert.False(S.GameOptionDlg.winningDeal.interactable);
        Assert.Empty(Driver.Errors);
    }

    // The settings' exit and the quit dialog.
    [Fact]
    public void ExitOpensTheQuitDialogThatLeavesOrStays()
    {
        Player();
        Start();
        Run("click Setting", "click Exit");
        Assert.True(Open(S.QuitDlg));
        // No closes the dialog and the app keeps running.
        Run("click No");
        Assert.False(Open(S.QuitDlg));
        Assert.False(Driver.HasQuit);

        // OK reports OnExit to the SDK and then quits.
        Run("click Exit", "click OK");
        Assert.Contains("OnExit", RiseSdk.Instance.Calls);
        Assert.True(Driver.HasQuit);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void CardBackFaceThemeAndLanguageChangeAtOnceAndAreKept()
    {
        Player();
        Start();
        Run("wait 1");                               // the dealt top cards finish turning
        Run("click Setting", "click CardBack");
        // The fourth card back is the one selected before any change.
        Assert.True(S.CardBackDlg.items[3].GetComponent<Toggle>().isOn);
        Assert.False(S.CardBackDlg.items[4].gameObject.activeSelf);   // the share reward
        // Each choice takes effect when its item is clicked, and Cancel only closes the picker;
        // Check confirms the choices held.
        Run("click CardBack1", "click Cancel");
        Run("click CardFace", "click CardFace2", "click Cancel");
        Run("click Theme", "click Theme0", "click Cancel");
        Run("click Language", "click French", "click Cancel");
        Assert.Equal("Français", Txt(S.SettingDlg.languagePanel, "Text"));

        void Check()
        {
            Assert.Equal("cardback_1", Sprite(Hidden()));
            Assert.Equal("cardface_2", Sprite(FaceUp()));
            // The big suit image follows the face set, its sprite name ending in the face id.
            Assert.EndsWith("_2", FaceUp().bigSuitImg.sprite.name);
            Assert.Equal("theme_0", S.Background.sprite.name);
            Assert.Equal("Donne aléatoire", Mode);
        }
        Check();
        Assert.Equal("cardback_1", S.SettingDlg.cardBackPanel.Find("CardBack").GetComponent<Image>().sprite.name);
        // Only the preview for face 2 is shown among the six.
        Assert.Equal(new[] { false, false, true, false, false, false }, S.SettingDlg.cardFaces.Select(f => f.activeSelf));
        Assert.Equal("theme_0", S.SettingDlg.themePanel.Find("Theme").GetComponent<Image>().sprite.name);
        // Ids in the order back, face, theme, language; French is stored as language 1.
        Assert.Equal(new[] { 1, 2, 0, 1 }, new[] { LocalDB.getCardBackId(), LocalDB.getCardFaceId(), LocalDB.getThemeId(), LocalDB.getLanguageId() });

        Restart();
        // Waits for the dealt top cards to finish turning before the sprites are checked.
        Run("wait 1");
        Check();
        Run("click Setting");
        Assert.Equal("Français", Txt(S.SettingDlg.languagePanel, "Text"));
        Assert.Empty(Driver.Errors);
    }

    static Dictionary<string, string> HelpFile(string name)
    {
        // The help file maps tab names to their text. File.ReadAllText throws if the file for a
        // language is not found.
        return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "Data", name + ".json")));
    }

    [Fact]
    public void HelpShowsEachTabInTheChosenLanguage()
    {
        Player();
        Start();
        Dictionary<string, string> en = HelpFile("help_en"), fr = HelpFile("help_fr");
        Run("click Setting", "click SettingDlg/Help");
        // The dialog opens on the Rules tab.
        Assert.Equal(en["Rules"], S.HelpDlg.local.text);
        Run("click ScoringTab");
        Assert.Equal(en["Scoring"], S.HelpDlg.local.text);
        Run("click GameTab");
        Assert.Equal(en["Game"], S.HelpDlg.local.text);
        Run("click DailyTab");
        Assert.Equal(en["Daily"], S.HelpDlg.local.text);

        Run("click HelpDlg/Close", "click Language", "click French", "click Cancel", "click SettingDlg/Help");
        Assert.Equal(fr["Rules"], S.HelpDlg.local.text);
        Run("click DailyTab");
        Assert.Equal(fr["Daily"], S.HelpDlg.local.text);
        // This guards the French check: with identical texts it could pass without the language
        // taking effect.
        Assert.NotEqual(en["Daily"], fr["Daily"]);
        Assert.Empty(Driver.Errors);
    }

    // The rating prompt after a win until rated; the new card back after the first share.
    [Fact]
    public void RatingPromptFollowsWinsUntilRatedAndTheFirstShareGivesANewCardBack()
    {
        Player();
        Start();
        Win();
        // The first win's new game opens the rating prompt. Closing the prompt still deals the new
        // game, as the full 24-card stock shows.
        Run("click StartNewGame");
        Assert.True(Open(S.EvaluateDlg));
        Run("click EvaluateDlg/Close");
        Assert.False(Open(S.EvaluateDlg));
        Assert.Equal(24, Anchor(0).getCardCount());
        Assert.Equal(Game.GameMode.Random, S.Game.getGameMode());   // a mode that saves on leaving

        Win();
        // Go reaches the SDK's Rate call, and afterwards no prompt follows a win.
        Run("click StartNewGame", "click Go");
        Assert.Contains("Rate", RiseSdk.Instance.Calls);
        Assert.False(Open(S.EvaluateDlg));
        Assert.Equal(24, Anchor(0).getCardCount());

        Win();
        Run("click StartNewGame");
        Assert.False(Open(S.EvaluateDlg));
        Assert.Equal(24, Anchor(0).getCardCount());

        Run("click Setting", "click SettingDlg/Share");
        // Only the first share opens the reward dialog, and Use puts the new back on the cards at
        // once.
        Assert.True(Open(S.GetNewCardDlg));
        Run("click Use");
        Assert.False(Open(S.GetNewCardDlg));
        Assert.Equal("cardback_4", Sprite(Hidden()));
        Assert.Equal(4, LocalDB.getCardBackId());
        Run("click SettingDlg/Share");
        Assert.False(Open(S.GetNewCardDlg));
        // The second share still reaches the SDK, which makes two Share calls in total.
        Assert.Equal(2, RiseSdk.Instance.Calls.Count(c => c == "Share"));
        Run("click CardBack");
        // The reward item, hidden before, is now shown and selected.
        Assert.True(S.CardBackDlg.items[4].gameObject.activeSelf && S.CardBackDlg.items[4].GetComponent<Toggle>().isOn);
        Assert.Empty(Driver.Errors);
    }

    // Rules: a win counts toward its own deal mode (1-card or 3-card) and only betters the bests.
    [Fact]
    public void AWinCountsForItsDealModeAndKeepsTheBetterBests()
    {
        Player(() =>
        {
            // Switches to 3-card dealing, so the game started below counts as a 3-card play.
            LocalDB.updateSolitaireDeal3(true);
            LocalDB.updateFastestWinTime(1, true);      // better than the win: kept
            LocalDB.updateFewestMove(500, true);        // worse: replaced
            LocalDB.updateHighScore(999999, true);      // better: kept
        });
        Start();
        Assert.Equal(1, LocalDB.getPlayCount(true));
        Assert.Equal(0, LocalDB.getPlayCount(false));
        // The win takes at least 3 seconds, so the stored fastest time of 1 second stays.
        Win(3);
        Assert.Equal(1, LocalDB.getGameWinCount(true));
        Assert.Equal(0, LocalDB.getGameWinCount(false));
        Assert.Equal(1, LocalDB.getFastestWinTime(true));
        // This game's move count, below the stored 500, replaces it.
        Assert.Equal(S.Game.getMoveCount(), LocalDB.getFewestMove(true));
        Assert.Equal(999999, LocalDB.getHighScore(true));
        // The 1-card figures stay at their defaults: 999999 for no time and 0 for no score.
        Assert.Equal(999999, LocalDB.getFastestWinTime(false));
        Assert.Equal(0, LocalDB.getHighScore(false));

        LocalDB.updateGameWinCount(-5, true);       // counts never go below 0
        Assert.Equal(0, LocalDB.getGameWinCount(true));
    }

    // Rules: the 7-place table keeps scores in order, a tie goes below the equal ones, the seventh drops off.
    [Fact]
    public void HighScoreTableInsertsBelowTiesAndDropsTheSeventh()
    {
        // Two 700s tie at indexes 2 and 3, and two 0s sit at the bottom.
        int[] seed = { 900, 800, 700, 700, 500, 0, 0 };
        Player(() =>
        {
            for (int i = 0; i < 7; i++)
            {
                LocalDB.updateRankScore(seed[i], i);
                LocalDB.updateRankTime("t" + i, i);
            }
        });
        Start();
        Home(true);
        S.Game.updateScore(700);
        S.Game.Complete(0, 0);
        // 700 goes after the two equal scores, at index 4. The old 500 moves to 5 and the last 0
        // drops off.
        Assert.Equal(4, S.Game.getRankIdx());
        Assert.Equal(new[] { 900, 800, 700, 700, 700, 500, 0 }, S.Game.getRankScore());
        // The other rows keep their times in order: t0 to t5 around the new row, while t6 is gone.
        Assert.Equal(new[] { "t0", "t1", "t2", "t3", "t4", "t5" }, S.Game.getRankTime().Where((t, i) => i != 4));

        Restart();                                   // read back from LocalDB
        Home(true);
        // After reloading, 950 takes index 0, everything moves down one, and the remaining 0 drops
        // off.
        S.Game.updateScore(950);
        S.Game.Complete(0, 0);
        Assert.True(S.Game.IsNewRecord());
        Assert.Equal(new[] { 950, 900, 800, 700, 700, 700, 500 }, Enumerable.Range(0, 7).Select(LocalDB.getRankScore));

        Restart();
        Home(true);
        // A tie goes below the equal scores, which would be past the seventh place, so nothing
        // changes.
        S.Game.updateScore(500);                     // equals the seventh: no place
        S.Game.Complete(0, 0);
        Assert.False(S.Game.IsNewRecord());
        Assert.Equal(500, LocalDB.getRankScore(6));
    }

    // Rules: the clock and the statistics show m:ss as mm:ss, two digits each, minutes past 99 in full.
    [Fact]
    public void TimeFormatsPadToTwoDigitsAndTheClockChangesOnlyWithTheSecond()
    {
        // The input is milliseconds, rounded down to whole seconds: 999 ms shows 00:00.
        Assert.Equal("00:00", Tools.convertToMinuteTime(999));
        Assert.Equal("00:05", Tools.convertToMinuteTime(5000));
        Assert.Equal("01:05", Tools.convertToMinuteTime(65000));
        Assert.Equal("09:59", Tools.convertToMinuteTime(599999));
        Assert.Equal("10:00", Tools.convertToMinuteTime(600000));
        Assert.Equal("12:34", Tools.convertToMinuteTime(754000));
        // 6007000 ms is 6007 s: 100 minutes and 7 seconds, with all three minute digits shown.
        Assert.Equal("100:07", Tools.convertToMinuteTime(6007000));

        // Sets the clock to 125.4 s, shown as 02:05.
        Tools.initTimeNumber(125400);
        Assert.Equal("02:05", Tools.convertToMinuteTime());
        // 125999 ms still falls in second 125, so there is nothing to redraw. 126000 starts second
        // 126 and the display becomes 02:06.
        Assert.False(Tools.CanUpdateTime(125999));
        Assert.True(Tools.CanUpdateTime(126000));
        Assert.Equal("02:06", Tools.convertToMinuteTime());
        // 126500 ms is still second 126. 186000 ms is 186 s, shown as 03:06.
        Assert.False(Tools.CanUpdateTime(126500));
        Assert.True(Tools.CanUpdateTime(186000));
        Assert.Equal("03:06", Tools.convertToMinuteTime());
    }
}
