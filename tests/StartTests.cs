using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void NewProfileAsksForANameAndDealsAFreshGame()
    {
        Start();
        Assert.True(S.InputNameDlg.gameObject.activeSelf);
        Assert.Equal(24, Anchor(0).getCardCount());
        for (int col = 0; col < 7; col++)
        {
            Assert.Equal(col + 1, Anchor(6 + col).getCardCount());
            Assert.Equal(col, Anchor(6 + col).getHiddenCount());
        }
        Assert.Equal("0", S.ScoreText.text);
        Assert.Equal("0", S.MoveText.text);
        Assert.Equal("00:00", S.TimerText.text);
        Assert.Empty(Driver.Errors);
    }
}
