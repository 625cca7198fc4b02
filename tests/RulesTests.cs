/*
 * Checks the solitaire rules on a dealt board. Each test builds the scene, lays chosen cards on
 * anchors, then either drives moves through host commands or queries the rules and anchors
 * directly. As these tests use them, anchor 0 is the stock a tap draws from, 1 the waste, 2 to 5
 * the foundations and 6 to 12 the columns. Toggling Vegas or three-card draw partway through
 * changes what the same Rules object answers afterwards, so the assertions depend on the order of
 * the steps.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class RulesTests : BoardTest
{
    /// <summary>
    /// Fetched on every access rather than cached, so after Restart it reads the rules of the game
    /// now running.
    /// </summary>
    Rules R { get { return S.Game.getRules(); } }

    [Fact]
    public void ColumnsBuildDownInAlternateColourFromAKingFoundationsUpInSuitFromAnAce()
    {
        Known();
        Start();
        Lay("2:0:Ah", "6:0:Kh", "7:0:7c");
        // Kh on column 6 takes either black queen, but not a red one or a card two ranks lower; 7c
        // on column 7 takes a red 6 only.
        Assert.True(Anchor(6).canBuildCard(CardOf("Qs")));
        Assert.True(Anchor(6).canBuildCard(CardOf("Qc")));
        Assert.False(Anchor(6).canBuildCard(CardOf("Qd")));
        Assert.False(Anchor(6).canBuildCard(CardOf("Js")));
        Assert.True(Anchor(7).canBuildCard(CardOf("6h")));
        Assert.False(Anchor(7).canBuildCard(CardOf("8h")));
        // Empty column 8 takes only a King, empty foundation 3 only an Ace, and the stock and
        // waste take nothing dragged onto them.
        Assert.True(Anchor(8).canBuildCard(CardOf("Kc")));
        Assert.False(Anchor(8).canBuildCard(CardOf("Qc")));
        Assert.True(Anchor(2).canBuildCard(CardOf("2h")));
        Assert.False(Anchor(2).canBuildCard(CardOf("2d")));
        Assert.False(Anchor(2).canBuildCard(CardOf("3h")));
        Assert.True(Anchor(3).canBuildCard(CardOf("As")));
        Assert.False(Anchor(3).canBuildCard(CardOf("2s")));
        Assert.False(Anchor(0).canBuildCard(CardOf("Ac")));
        Assert.False(Anchor(1).canBuildCard(CardOf("Ac")));
    }

    [Fact]
    public void EachMoveKindScoresAndMovingACardStraightBackScoresNothing()
    {
        Known();
        Start();
        Lay("2:0:Ah", "6:0:Kh", "7:0:3s 2h", "8:0:3c", "1:0:Qs");
        // Trace: 2h from column 7 to the foundation gives 15, Qs from the waste onto Kh adds 5 for
        // 20, dragging 2h back off the foundation costs 15 for 5, and returning it adds nothing,
        // so a card cannot be cycled for points.
        Run("drag 7 1 2");
        Assert.Equal("15", S.ScoreText.text);
        Run("drag 1 0 6");
        Assert.Equal("20", S.ScoreText.text);
        Run("drag 2 1 8");
        Assert.Equal("5", S.ScoreText.text);
        Run("drag 8 1 2");
        Assert.Equal("5", S.ScoreText.text);
        Run("click Undo");                  // undoing the move back takes back what it scored: nothing
        Assert.Equal("5", S.ScoreText.text);
        // Vegas: a foundation card is worth 5 either way, other moves nothing.
        R.setVegasMode(true);
        Assert.Equal(5, Anchor(2).getAddCardScore());
        Assert.Equal(-5, Anchor(2).getPopCardScore());
        Assert.Equal(0, Anchor(6).getAddCardScore() + Anchor(6).getPopCardScore());
        // The time bonus: 700000 / seconds, nothing for a game under a second.
        Assert.Equal(2000, R.getTimeScore(350));
        Assert.Equal(0, R.getTimeScore(0));
    }

    [Fact]
    public void VegasOneCardDrawHasNoRedealAndSwitchingToThreeGivesTwo()
    {
        Known(vegas: true);
        Start();
        Assert.Contains("deals left: NO MORE FLIPS", Run("show"));
        // 25 taps on 24 stock cards: the last one finds the stock empty and, with no redeal,
        // leaves all 24 on the waste.
        for (int i = 0; i < 25; i++) Run("tap 0");
        Assert.Equal(24, Anchor(1).getCardCount());
        S.Game.updateDeal3(true);
        Assert.Contains("deals left: 2 MORE", Run("show"));
        // The tap on the empty stock now turns the waste back, spending one of the two deals and
        // refilling the stock with 24 cards.
        Assert.Contains("deals left: 1 MORE", Run("tap 0"));
        Assert.Equal(24, Anchor(0).getCardCount());
        Run("click Undo");
        Assert.Equal(24, Anchor(1).getCardCount());
        // Undo restores the deal count as well as the cards.
        Assert.Equal(2, R.getDealsLeft());
    }

    [Fact]
    public void AutoCollectNeedsEveryCardFaceUpAndWinNeedsFullFoundations()
    {
        Known();
        Start();
        string[] f = Foundations(10), cols = { "7:0:Kh Qs Jd", "8:0:Kd Qc Jc", "9:0:Kc Qh Js", "10:0:Qd" };
        Lay(f.Concat(cols).Concat(new[] { "6:1:Jh Ks" }).ToArray());
        // Jh lies hidden under Ks in column 6, so collection is refused.
        Assert.False(R.canAutoCollect());
        Lay(f.Concat(cols).Concat(new[] { "6:0:Ks", "0:0:Jh" }).ToArray());
        Assert.True(R.canAutoCollect());
        // Three-card draw also needs an empty stock and at most one waste card.
        S.Game.updateDeal3(true);
        // Jh is still in the stock, so three-card draw refuses.
        Assert.False(R.canAutoCollect());
        Lay(f.Concat(cols).Concat(new[] { "6:0:Ks", "1:0:Jh" }).ToArray());
        Assert.True(R.canAutoCollect());
        // Four cards on the waste are too many, even though every card is face up.
        Lay(f.Concat(cols.Skip(1)).Concat(new[] { "6:0:Ks", "1:0:Jh Jd Qs Kh" }).ToArray());
        Assert.False(R.canAutoCollect());
        // So does every Vegas game.
        S.Game.updateDeal3(false);
        Assert.True(R.canAutoCollect());
        R.setVegasMode(true);
        Assert.False(R.canAutoCollect());
        Assert.False(R.isWin());
        Lay(Foundations(12).Concat(new[] { "6:0:Ks", "2:0:" + Suit('h', 1, 13), "4:0:" + Suit('d', 1, 13), "5:0:" + Suit('c', 1, 13) }).ToArray());
        // Three foundation anchors hold full suits but the layout still falls short, so isWin
        // stays false until the Foundations(13) layout.
        Assert.False(R.isWin());
        Lay(Foundations(13));
        Assert.True(R.isWin());
    }

    [Fact]
    public void AnchorsFindMovableRunsMatchCardCodesAndNameTheNextCard()
    {
        Known();
        Start();
        Lay("2:0:Ah 2h", "6:1:9d Qs Jh 10s");
        CardAnchor col = Anchor(6);
        // The first card, 9d, is hidden, so movable runs start at index 1: Qs, Jh and 10s
        // alternate colour downward.
        Assert.Equal(1, col.getCanMovableMinIdx());
        Assert.True(col.canMovable(1));
        Assert.True(col.canMovable(3));
        Assert.False(col.canMovable(0));
        Assert.True(Anchor(2).canMovable(1));
        Assert.False(Anchor(2).canMovable(0));
        Assert.False(Anchor(0).canMovable(Anchor(0).getCardCount() - 1));

        // checkCard: -1 any value, 0-3 that suit, 4-7 any suit but 7 - code, 9 red, 10 black, 8 any.
        Card c5 = CardOf("5c");
        Assert.True(col.checkCard(new Deck.CardData(-1, 8), c5));
        Assert.True(col.checkCard(new Deck.CardData(5, 3), c5));
        // Worked codes: 5c passes suit 3 but not suit 1, so clubs are suit 3; code 4 excludes suit
        // 7 - 4 = 3 and rejects 5c, while code 5 excludes suit 2 and rejects 5d.
        Assert.False(col.checkCard(new Deck.CardData(5, 1), c5));
        Assert.False(col.checkCard(new Deck.CardData(6, 3), c5));
        Assert.False(col.checkCard(new Deck.CardData(5, 4), c5));
        Assert.True(col.checkCard(new Deck.CardData(5, 5), c5));
        Assert.False(col.checkCard(new Deck.CardData(5, 5), CardOf("5d")));
        Assert.True(col.checkCard(new Deck.CardData(5, 10), c5));
        Assert.False(col.checkCard(new Deck.CardData(5, 9), c5));
        Assert.True(col.checkCard(new Deck.CardData(5, 9), CardOf("5h")));

        // theNextCardData: a red 9 after the black 10, the King / Ace on empty piles, 3h next.
        Deck.CardData next = col.theNextCardData(col.getTopCard());
        Assert.True(col.checkCard(next, CardOf("9h")) && col.checkCard(next, CardOf("9d")));
        Assert.False(col.checkCard(next, CardOf("9s")) || col.checkCard(next, CardOf("8h")));
        next = Anchor(8).theNextCardData(null);
        // Suit 8 means any suit here, as in the checkCard codes.
        Assert.Equal(new[] { 13, 8 }, new[] { next.value, next.suit });
        next = Anchor(3).theNextCardData(null);
        Assert.Equal(new[] { 1, 8 }, new[] { next.value, next.suit });
        next = Anchor(2).theNextCardData(Anchor(2).getTopCard());
        // After Ah and 2h, the foundation wants the 3 of suit 0, the suit of those hearts.
        Assert.Equal(new[] { 3, 0 }, new[] { next.value, next.suit });

        // isExistShow looks among the movable cards only.
        Assert.True(col.isExistShow(new Deck.CardData(11, 0)));
        // The Jack of suit 0 is Jh at index 2, and the start id equals the movable minimum, 1.
        Assert.Equal(2, col.getMoveId());
        Assert.Equal(1, col.getStartId());
        // 9d lies at index 0 but is hidden, so it is not found.
        Assert.False(col.isExistShow(new Deck.CardData(9, 2)));
    }

    [Fact]
    public void UndoRestoresTheLayoutAndScoreOfEachMoveKind()
    {
        Known();
        Start();
        Lay("2:0:Ah", "6:0:Kh", "7:1:9d Qs", "8:0:2h", "12:*:Kd", "0:0:3c 4c 5c");
        // Snapshot compared after each move and its undo; any state that undo does not restore
        // shows up as a difference.
        string start = Board();
        foreach (string move in new[] { "tap 0", "drag 7 1 6", "drag 8 0 2" })
        {
            Run(move);
            Assert.NotEqual(start, Board());
            Run("click Undo");
            Assert.Equal(start, Board());
        }
        // Draw 3, then the turn back of the waste.
        S.Game.updateDeal3(true);
        Run("tap 0");
        // One tap in three-card draw moves 3c, 4c and 5c from the stock to the waste.
        Assert.Equal("5c 4c 3c", Pile(1));
        Run("click Undo");
        Assert.Equal(start, Board());
        Run("tap 0");
        string drawn = Board();
        // The stock is empty now, so this tap turns the waste back into the stock order; undo must
        // then return the drawn layout, not the start.
        Run("tap 0");
        Assert.Equal("3c 4c 5c", Pile(0));
        Run("click Undo");
        Assert.Equal(drawn, Board());
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void SavedGameLoadsBackAnchorsHiddenCountsScoreMovesTimeHistoryAndDealsLeft()
    {
        Known(vegas: true, deal3: true);
        Start();
        Run("drag 12 6 6");
        for (int i = 0; i < 9; i++) Run("tap 0");
        Run("click NoValidMoveDlg/Close", "tap 0", "wait 4");
        // The settings change applies to the next deal, so the saved game still reports Vegas mode
        // after loading.
        Run("click Setting", "click VegasMode", "click ResumeGame", "click Close");     // Vegas scoring off for the next deal
        string board = Cards(), history = JsonMapper.ToJson(S.Game.getMoveHistory());
        int score = S.Game.getGameScore();
        float time = S.Game.getGameTime();
        Assert.Equal(1, R.getDealsLeft());
        S.Game.saveGame();
        Restart();
        Assert.Contains("deals left: 1 MORE", Run("show"));
        Assert.Equal(board, Cards());
        Assert.Equal(history, JsonMapper.ToJson(S.Game.getMoveHistory()));
        Assert.Equal(score, S.Game.getGameScore());
        // Eleven moves: the drag, the nine taps and the tap after closing the dialog.
        Assert.Equal("11", S.MoveText.text);
        // The time is a float, so it is compared to 2 decimal places.
        Assert.Equal(time, S.Game.getGameTime(), 2);
        Assert.Equal(1, R.getDealsLeft());
        Assert.True(R.isVegasMode());
        Assert.Equal(Game.GameMode.VegasMode, S.Game.getGameMode());
        Assert.Contains("deals left: 1 MORE", Run("show"));
    }
}
