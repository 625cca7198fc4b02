using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Board helpers shared by the playing, start and rules tests.</summary>
public abstract class BoardTest : SceneTest
{
    /// <summary>KnownPlayer with the Vegas and 3-card draw settings.</summary>
    protected static void Known(bool vegas = false, bool deal3 = false)
    {
        KnownPlayer();
        PlayerPrefs.SetInt("vegasSoli", vegas ? 1 : 0);
        PlayerPrefs.SetInt("deal3Soli", deal3 ? 1 : 0);
        PlayerPrefs.Save();
    }

    static string Name(Card c)
    {
        int v = c.getValue();
        return (v == 1 ? "A" : v == 11 ? "J" : v == 12 ? "Q" : v == 13 ? "K" : v.ToString()) + "hsdc"[c.getSuit()];
    }

    protected Card CardOf(string name)
    {
        return S.Cards.Single(c => Name(c) == name);
    }

    /// <summary>One suit's cards from one value to another, as names ("Ah 2h ...").</summary>
    protected static string Suit(char suit, int from, int to)
    {
        return string.Join(" ", Enumerable.Range(from, to - from + 1).Select(v =>
            (v == 1 ? "A" : v == 11 ? "J" : v == 12 ? "Q" : v == 13 ? "K" : v.ToString()) + suit));
    }

    protected static string[] Foundations(int upTo)
    {
        return "hsdc".Select((s, i) => (2 + i) + ":0:" + Suit(s, 1, upTo)).ToArray();
    }

    /// <summary>
    /// Lays the dealt cards out anew with the game's own anchor methods, as TestAnimationInit
    /// does. Each pile is "anchor:hidden:cards" (bottom first); "anchor:*:cards" puts a share of
    /// the unnamed cards face down under the cards; other unnamed cards go to the stock, under
    /// any named stock cards.
    /// </summary>
    protected void Lay(params string[] piles)
    {
        for (int i = 0; i < 13; i++)
        {
            while (Anchor(i).getCardCount() > 0) Anchor(i).popCard();
            Anchor(i).setHiddenCount(0, false);
        }
        var named = new Dictionary<int, Tuple<int, Card[]>>();
        foreach (string p in piles)
        {
            string[] f = p.Split(':');
            named[int.Parse(f[0])] = Tuple.Create(f[1] == "*" ? -1 : int.Parse(f[1]),
                f[2].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(CardOf).ToArray());
        }
        var rest = new Queue<Card>(S.Cards.Except(named.Values.SelectMany(t => t.Item2)));
        List<int> stars = named.Where(kv => kv.Value.Item1 < 0).Select(kv => kv.Key).ToList();
        foreach (int a in stars)
        {
            int n = rest.Count / (stars.Count - stars.IndexOf(a));
            named[a] = Tuple.Create(n, Enumerable.Range(0, n).Select(i => rest.Dequeue()).Concat(named[a].Item2).ToArray());
        }
        foreach (Card c in rest) Anchor(0).addCard(c);
        foreach (var kv in named.OrderBy(k => k.Key))
        {
            foreach (Card c in kv.Value.Item2) Anchor(kv.Key).addCard(c);
            Anchor(kv.Key).setHiddenCount(kv.Value.Item1, true);
        }
        C.Settle();
    }

    /// <summary>The cards of an anchor by name, bottom first.</summary>
    protected string Pile(int anchor)
    {
        return string.Join(" ", Anchor(anchor).getAllCards().Select(Name));
    }

    /// <summary>Every anchor's hidden count and cards (face-down ones marked #).</summary>
    protected string Cards()
    {
        return string.Join("|", Enumerable.Range(0, 13).Select(i => Anchor(i).getHiddenCount() + ":" +
            string.Join(" ", Anchor(i).getAllCards().Select(c => (c.getHidden() ? "#" : "") + Name(c)))));
    }

    /// <summary>The cards, score and moves as shown.</summary>
    protected string Board()
    {
        return Cards() + "|" + S.ScoreText.text + "|" + S.MoveText.text;
    }

    protected static bool Open(Component dlg)
    {
        return dlg.gameObject.activeInHierarchy;
    }

    protected bool UndoOn { get { return S.GameButtons["Undo"].interactable; } }
}

public class PlayingTests : BoardTest
{
    // 1-card draw and the unlimited turn back.
    [Fact]
    public void DrawTurnsOneCardAndTheEmptyStockTurnsTheWasteBack()
    {
        Known();
        Start();
        Run("tap 0");
        Assert.Equal(23, Anchor(0).getCardCount());
        string first = Pile(1);
        Assert.Single(Anchor(1).getAllCards());
        Assert.False(Anchor(1).getTopCard().getHidden());
        for (int i = 0; i < 23; i++) Run("tap 0");
        Assert.Equal(0, Anchor(0).getCardCount());
        Assert.Contains("deals left: unlimited", Run("tap 0"));
        Assert.Equal(24, Anchor(0).getCardCount());
        Assert.Equal(0, Anchor(1).getCardCount());
        Run("tap 0");
        Assert.Equal(first, Pile(1));
        Assert.Empty(Driver.Errors);
    }

    // 3-card draw under Vegas, two turn backs and the deals-left text.
    [Fact]
    public void VegasThreeCardDrawTurnsTheWasteBackTwiceAndSaysSo()
    {
        Known(vegas: true, deal3: true);
        Start();
        Assert.Contains("deals left: 2 MORE", Run("show"));
        // Eight taps empty the 24-card stock; undo gives a turn back back; the third is refused.
        for (int i = 0; i < 8; i++) Run("tap 0");
        Assert.Contains("deals left: 1 MORE", Run("tap 0"));
        Assert.Contains("deals left: 2 MORE", Run("click Undo"));
        Run("tap 0");
        foreach (string left in new[] { "NO MORE FLIPS", "NO MORE FLIPS" })
        {
            for (int i = 0; i < 8; i++) Run("tap 0");
            Assert.Equal(0, Anchor(0).getCardCount());
            Assert.Equal(24, Anchor(1).getCardCount());
            Assert.Contains("deals left: " + left, Run("tap 0"));
        }
        Assert.Equal(0, Anchor(0).getCardCount());
        Assert.Empty(Driver.Errors);
    }

    // Drops of a card and of a run, King on an empty column, Ace pile; the uncovered card
    // turns up; an invalid drop goes back.
    [Fact]
    public void DragMovesCardsAndRunsWhereTheRulesAllowAndTurnsUpTheUncoveredCard()
    {
        Known();
        Start();
        Lay("2:0:Ah", "6:0:Kh", "7:1:9d Qs Jh", "8:0:2h", "9:1:4c Ks", "10:0:Qd Jc 10d 9c 8d 7c 6d 5c", "11:0:Kc", "12:0:Qh 10s");
        Run("drag 12 0 11");        // not a run
        Assert.Equal("Qh 10s", Pile(12));
        Run("drag 7 1 6");
        Assert.Equal("Kh Qs Jh", Pile(6));
        Assert.False(CardOf("9d").getHidden());
        Assert.Equal(0, Anchor(7).getHiddenCount());
        Assert.Equal("5", S.ScoreText.text);
        Run("drag 8 0 2");
        Assert.Equal("Ah 2h", Pile(2));
        Assert.Equal("20", S.ScoreText.text);
        Run("drag 9 1 8");
        Assert.Equal("Ks", Pile(8));
        Assert.False(CardOf("4c").getHidden());
        Assert.Equal("25", S.ScoreText.text);
        Run("drag 9 0 6", "drag 7 0 2", "drag 6 1 8");
        Assert.Equal("Kh Qs Jh", Pile(6));
        Assert.Equal("4c", Pile(9));
        Assert.Equal("9d", Pile(7));
        Assert.Equal("25", S.ScoreText.text);
        Assert.Equal("3", S.MoveText.text);
        Run("drag 10 0 8", "drag 11 0 10");     // a King onto a column just emptied of a long run
        Assert.Equal("Ks Qd Jc 10d 9c 8d 7c 6d 5c", Pile(8));
        Assert.Equal("Kc", Pile(10));
        Assert.Empty(Driver.Errors);
    }

    // A tap plays to a foundation before a column, else to a column, else shakes.
    [Fact]
    public void TapSendsACardToAFoundationFirstThenToAColumnAndShakesWithNoTarget()
    {
        Known();
        Start();
        Lay("2:0:Ah", "6:0:Kh", "7:0:3s 2h", "8:0:3c", "1:0:5d Qs");
        Run("tap 7");
        Assert.Equal("Ah 2h", Pile(2));
        Assert.Equal("3c", Pile(8));
        Run("tap 1");
        Assert.Equal("Kh Qs", Pile(6));
        Driver.Tap(CardOf("5d").gameObject);
        Driver.Step();
        Assert.True(Anchor(1).isShakingCard());
        C.Settle();
        Assert.Equal("5d", Pile(1));
        Assert.Equal("2", S.MoveText.text);
        Assert.Empty(Driver.Errors);
    }

    // Undo of a move with its flip and score, then of a draw; then the button is off.
    [Fact]
    public void UndoRevertsTheLastMoveFlipAndDrawThenIsDisabled()
    {
        Known();
        Start();
        Assert.False(UndoOn);
        string dealt = Board();
        Run("tap 0");
        string drawn = Board();
        Run("drag 12 6 6");
        Assert.Equal("5", S.ScoreText.text);
        Assert.True(UndoOn);
        Run("click Undo");
        Assert.Equal(drawn, Board());
        Run("click Undo");
        Assert.Equal(dealt, Board());
        Assert.False(UndoOn);
        Assert.Empty(Driver.Errors);
    }

    // The hint on a dealt game names a move the game accepts.
    [Fact]
    public void HintOnADealtGameNamesALegalMove()
    {
        Known();
        Start();
        Driver.Tap(S.GameButtons["Hint"].gameObject);
        Driver.Step();
        SmartMovePrompt p = S.Prompt;
        Assert.True(p.showing);
        C.Settle();
        Assert.False(p.pointingStock);
        Assert.NotNull(p.curPrompt);
        CardAnchor from = p.promptFrom, to = p.promptTo;
        Card c = from.getAllCards()[p.promptCardIdx];
        Assert.False(c.getHidden());
        int had = to.getCardCount();
        Run("drag " + Array.IndexOf(S.Anchors, from) + " " + p.promptCardIdx + " " + Array.IndexOf(S.Anchors, to));
        Assert.Same(to, c.getAnchor());
        Assert.True(to.getCardCount() > had);
        Assert.Equal("1", S.MoveText.text);
    }

    // With no move on the board but a playable card to draw, the hint points at the stock,
    // and a whole pass through the stock comes before the no-valid-move dialog.
    [Fact]
    public void HintPointsAtTheStockWhenOnlyADrawHelps()
    {
        Known();
        Start();
        Lay("6:*:5h", "7:*:5d", "8:*:9h", "9:*:9d", "10:*:Jh", "11:*:Jd", "0:0:3s Ah");
        Assert.Contains("hint: draw from the stock", Run("click Hint"));
        Assert.True(S.Prompt.pointingStock);
        Assert.False(Open(S.NoValidMoveDlg));
        // The only playable card is the stock's bottom card, drawn last.
        string[] hearts = { "6:*:Kh", "7:*:Qh", "8:*:Jh", "9:*:10h", "10:*:9h", "11:*:8h", "12:*:7h" };
        Lay(hearts.Concat(new[] { "0:0:6s Kc Kd", "1:0:Ks" }).ToArray());
        Assert.Contains("hint: draw from the stock", Run("click Hint"));
        // 3-card draw with a waste that is not a whole deal: the 6s comes up after the turn back.
        S.Game.updateDeal3(true);
        Lay(hearts.Concat(new[] { "0:0:5d 6s Jd Qd Ks Kd", "1:0:Kc" }).ToArray());
        for (int i = 0; i < 4; i++) Run("tap 0");
        Assert.False(Open(S.NoValidMoveDlg));
        Run("tap 0", "tap 1");
        Assert.Equal("7h 6s", string.Join(" ", Pile(12).Split(' ').TakeLast(2)));
        Assert.Empty(Driver.Errors);
    }

    void NoMoveLayout()
    {
        Known();
        Start();
        Lay("6:*:5h", "7:*:5d", "8:*:9h", "9:*:9d", "10:*:Jh", "11:*:Jd", "12:*:3h");
    }

    // With no move and nothing to draw, the no-valid-move dialog opens.
    [Fact]
    public void HintWithNoMoveOpensTheNoValidMoveDialog()
    {
        NoMoveLayout();
        string shown = Run("click Hint");
        Assert.True(Open(S.NoValidMoveDlg));
        Assert.StartsWith("click Undo: Undo is covered by NoValidMoveDlg", Run("click Undo"));
        Assert.Contains("buttons: Replay, NewGame, Winning, Close", shown);
        Assert.Contains("toggles: NoNotice=off", shown);
        Run("click Winning");               // a winnable deal instead
        Assert.False(Open(S.NoValidMoveDlg));
        Assert.Equal(Game.GameMode.Winning, S.Game.getGameMode());
        Assert.Equal(24, Anchor(0).getCardCount());
        NoMoveLayout();
        Run("click Hint", "click Replay");  // the same deal again from its start
        Assert.False(Open(S.NoValidMoveDlg));
        Assert.Equal(24, Anchor(0).getCardCount());
        Assert.Equal("0", S.MoveText.text);
        Assert.Empty(Driver.Errors);
    }

    // "Don't remind me" keeps the dialog closed at the next hint.
    [Fact]
    public void DontRemindMeKeepsTheNoValidMoveDialogClosed()
    {
        NoMoveLayout();
        Run("click Hint", "click NoNotice", "click Close");
        Assert.False(Open(S.NoValidMoveDlg));
        Run("click Hint");
        Assert.False(Open(S.NoValidMoveDlg));
        Assert.Equal(0, LocalDB.getNoValidNotice());
    }

    // The auto-collect button shows once the last face-down card turns up, and collects to a win.
    [Fact]
    public void AutoCollectShowsOnceEveryCardIsFaceUpAndPlaysToAWin()
    {
        Known();
        Start();
        Lay(Foundations(10).Concat(new[] { "6:1:Jh Ks", "7:0:Kh Qs Jd", "8:0:Kd Qc Jc", "9:0:Kc Qh Js", "10:0:Qd" }).ToArray());
        Assert.False(Open(S.AutoCollectDlg));
        Run("drag 6 1 11");
        Assert.True(Open(S.AutoCollectDlg));
        Run("click AutoCollect", "wait 1");
        for (int i = 2; i < 6; i++) Assert.Equal(13, Anchor(i).getCardCount());
        Assert.Equal(Game.GameState.Win, S.Game.getCurState());
        Assert.False(Open(S.AutoCollectDlg));
        Assert.Empty(Driver.Errors);
    }

    // The clock waits for the first move, then 2 points go every 10 s; moves are counted.
    [Fact]
    public void ClockStartsAtTheFirstMoveAndCostsTwoPointsEveryTenSeconds()
    {
        Known();
        Start();
        Run("wait 15");
        Assert.Equal("00:00", S.TimerText.text);
        Run("drag 12 6 6");
        Assert.Equal("5", S.ScoreText.text);
        Run("wait 10");
        Assert.Equal("00:10", S.TimerText.text);
        Assert.Equal("3", S.ScoreText.text);
        Run("tap 0", "wait 10");
        Assert.Equal("1", S.ScoreText.text);
        Assert.Equal("2", S.MoveText.text);
        Run("wait 10");
        Assert.Equal("0", S.ScoreText.text);                 // a standard score stops at 0
        Run("click Setting", "click VegasMode", "click StartNewGame", "wait 10");     // a new deal stops the old clock
        Assert.Equal("$-52", S.ScoreText.text);
    }

    // Vegas starts at -52 in dollars and the clock costs nothing.
    [Fact]
    public void VegasStartsAtMinus52InDollarsWithoutTimePenalty()
    {
        Known(vegas: true);
        Start();
        Assert.Equal("$-52", S.ScoreText.text);
        Run("tap 0", "wait 25");
        Assert.Equal("00:25", S.TimerText.text);
        Assert.Equal("$-52", S.ScoreText.text);
        Lay("1:0:Ah 5c", "6:0:6h");
        Run("drag 1 1 6");                                   // between piles: nothing
        Assert.Equal("$-52", S.ScoreText.text);
        Run("drag 1 0 2");
        Assert.Equal("$-47", S.ScoreText.text);
        Run("click Undo");
        Assert.Equal("$-52", S.ScoreText.text);
    }

    // The winning card: time bonus, celebration, cleared screen, new-record dialog, records.
    [Fact]
    public void WinCelebratesThenShowsTheNewRecordAndUpdatesTheRecords()
    {
        Known();
        Start();
        Lay(Foundations(12).Concat(new[] { "6:0:Kh Ks Kd", "7:0:Kc" }).ToArray());
        Run("drag 6 2 4", "drag 6 1 3", "wait 20", "drag 6 0 2");
        int before = int.Parse(S.ScoreText.text);
        Run("drag 7 0 5");
        int seconds = (int)S.Game.getGameTime();
        int score = before + 15 + 700000 / seconds;
        Assert.Equal(score.ToString(), S.ScoreText.text);
        Assert.Equal(52, Anchor(13).getCardCount());
        Driver.Wait(9.5f);
        Assert.True(Open(S.AllCleared));
        Driver.Wait(3.5f);
        Assert.False(Open(S.AllCleared));
        string shown = Run("show");
        Assert.Contains("[NewRecordDlg] texts: New record! | Score | " + score + " | Moves | 4 | Rank | 1", shown);
        Assert.Equal(1, LocalDB.getGameWinCount(false));
        Assert.Equal(seconds, LocalDB.getFastestWinTime(false));
        Assert.Equal(4, LocalDB.getFewestMove(false));
        Assert.Equal(score, LocalDB.getHighScore(false));
        Assert.Equal(score, LocalDB.getRankScore(0));
        Assert.NotEqual("--:--:--", LocalDB.getRankTime(0));
        Assert.Empty(Driver.Errors);
    }

    // A win outside the 7 best scores gets the plain win dialog and leaves the table.
    [Fact]
    public void WinOutsideTheTopSevenShowsTheWinDialog()
    {
        Known();
        for (int i = 0; i < 7; i++) LocalDB.updateRankScore(10000000 - i, i);
        PlayerPrefs.Save();
        Start();
        Lay(Foundations(12).Concat(new[] { "6:0:Kh Ks Kd Kc" }).ToArray());
        Run("drag 6 3 5", "drag 6 2 4", "wait 2", "drag 6 1 3", "drag 6 0 2", "wait 13");
        Assert.True(Open(S.WinDlg));
        Assert.False(Open(S.NewRecordDlg));
        Assert.Contains("[WinDlg] texts: You win! | Score | " + S.ScoreText.text + " | Moves | 4", Run("show"));
        Assert.Equal(10000000 - 6, LocalDB.getRankScore(6));
        Assert.Equal(1, LocalDB.getGameWinCount(false));
    }

    // Escape with no dialog open saves and exits; the next start resumes, with undo.
    [Fact]
    public void EscapeSavesAndTheNextStartResumesWithUndo()
    {
        Known();
        Start();
        string dealt = Board();
        Run("drag 12 6 6", "tap 0", "key Escape");
        Assert.True(Driver.HasQuit);
        Restart();
        Assert.True(UndoOn);
        Run("click Undo", "click Undo");
        Assert.Equal(dealt, Board());
        Assert.False(UndoOn);
        Assert.Empty(Driver.Errors);
    }

    // Escape closes only the dialog opened last.
    [Fact]
    public void EscapeClosesTheMostRecentlyOpenedDialog()
    {
        Known();
        Start();
        Run("click Setting", "click Help");
        Assert.True(Open(S.HelpDlg));
        Run("key Escape");
        Assert.False(Open(S.HelpDlg));
        Assert.True(Open(S.SettingDlg));
        Assert.False(Driver.HasQuit);
        Assert.Empty(Driver.Errors);
    }
}
