using UnityEngine;
using Xunit;

public class StartTests : BoardTest
{
    [Fact]
    public void NewProfileAsksForANameAndDealsAFreshGame()
    {
        Start();
        Assert.True(S.InputNameDlg.gameObject.activeSelf);
        Assert.Contains("is covered by InputNameDlg", Run("tap 0"));
        Assert.Equal(24, Anchor(0).getCardCount());
        for (int col = 0; col < 7; col++)
        {
            Assert.Equal(col + 1, Anchor(6 + col).getCardCount());
            Assert.Equal(col, Anchor(6 + col).getHiddenCount());
            Assert.False(Anchor(6 + col).getTopCard().getHidden());     // the top card turned up
        }
        Assert.Equal("0", S.ScoreText.text);
        Assert.Equal("0", S.MoveText.text);
        Assert.Equal("00:00", S.TimerText.text);
        Assert.Empty(Driver.Errors);
    }

    // A saved game (also after the settings' exit) is resumed, not dealt anew.
    [Fact]
    public void ASavedUnfinishedGameIsResumedInsteadOfANewDeal()
    {
        Known();
        Start();
        Run("drag 12 6 6", "tap 0", "click Setting", "click Exit");
        Assert.True(Open(S.QuitDlg));
        string board = Board();
        Restart();
        Assert.Equal(board, Board());
        Assert.Equal(1, LocalDB.getPlayCount(false));
        Assert.False(Open(S.InputNameDlg));
        Assert.Empty(Driver.Errors);
    }

    // The host: an exception of the game's code is reported as the engine reports one, and the
    // state is printed as after any command.
    [Fact]
    public void AGameExceptionIsReportedAndTheStatePrinted()
    {
        Known();
        Start();
        S.TrophyRoomDlg.items = new TrophyItem[0];      // a scene whose trophy room has no tiles
        string shown = Run("click Daily", "click TrophyRoom");
        Assert.Contains("[TrophyRoomDlg]", shown);
        Assert.Contains(Driver.Errors, e => e.Contains("IndexOutOfRangeException"));
    }

    // On a new day with the daily reminder on, the calendar opens before any deal.
    [Fact]
    public void NewDayWithTheDailyReminderOnOpensTheCalendarFirst()
    {
        Known();
        PlayerPrefs.SetInt("DailyPush", 1);
        PlayerPrefs.Save();
        Start();
        Assert.True(Open(S.DailyDlg));
        Assert.Equal(0, Anchor(0).getCardCount() + Anchor(6).getCardCount());
        Restart();
        Assert.False(Open(S.DailyDlg));
        Assert.Equal(24, Anchor(0).getCardCount());
        Assert.Empty(Driver.Errors);
    }
}
