/*
 * Shows win, play, win-rate, fastest-time, fewest-move and high-score figures read from LocalDB.
 * Three toggles choose deal-1 games, deal-3 games or both combined. Showing the dialog selects the
 * overview toggle and fills the texts. Each toggle's value-changed handler refills them through
 * updateNum, which reads whichever toggle is on. Reset asks for confirmation through a second
 * dialog and, on yes, rewrites every stored figure for both modes before refreshing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XUtils;

public class StatisticsDlg : BaseUI
{
    /// <summary>
    /// Six output labels; every branch of updateNum writes all six, so no figure from a previously
    /// selected tab is left showing.
    /// </summary>
    public Text gameWinText;
    public Text winRateText;
    public Text playText;
    public Text fastestTimeText;
    public Text fewestMoveText;
    public Text highScoreText;

    /// <summary>
    /// updateNum checks these in order: overview, then deal 1, then deal 3; if none is on, no text
    /// changes.
    /// </summary>
    public Toggle overviewToggle;
    public Toggle deal1Toggle;
    public Toggle deal3Toggle;

    public DailogDlg resetDlg;

    private void Awake()
    {
        trans = transform;
    }

    public override void show(object body, Action showCompleteEvent)
    {
        base.show(body, showCompleteEvent);
        // Unity fires a toggle's value-changed event only when isOn actually changes, so if
        // overview is already on, this line alone triggers nothing and the numbers are read here.
        overviewToggle.isOn = true;
        updateNum();
    }

    void updateNum()
    {
        // The boolean passed to each LocalDB getter picks the mode: false for the deal-1 tab, true
        // for the deal-3 tab, and the overview combines both.
        if (overviewToggle.isOn)
        {
            int winNum = LocalDB.getGameWinCount(true) + LocalDB.getGameWinCount(false);
            gameWinText.text = winNum.ToString();

            int playNum = LocalDB.getPlayCount(true) + LocalDB.getPlayCount(false);
            playText.text = playNum.ToString();

            // With no wins or no plays, placeholders are shown instead, which also keeps the
            // win-rate division from running with zero plays.
            if (winNum <= 0 || playNum <= 0)
            {
                winRateText.text = "0%";
                fastestTimeText.text = "--:--:--";
                fewestMoveText.text = "---";
                highScoreText.text = "0";
            }
            else
            {
                // Rounded to a whole percent: 2 wins in 3 plays gives 67%.
                winRateText.text = (int)System.Math.Round(winNum * 100f / playNum) + "%";

                // The combined fastest time and fewest moves take the smaller of the two modes'
                // values, while the high score takes the larger; for example, times of 120 and 95
                // give 95.
                int time = LocalDB.getFastestWinTime(true);
                int time2 = LocalDB.getFastestWinTime(false);
                if (time > time2)
                    time = time2;
                // The stored time is multiplied by 1000 before Tools.convertToMinuteTime formats
                // it; the deal tabs do the same.
                fastestTimeText.text = Tools.convertToMinuteTime(time * 1000);

                int num = LocalDB.getFewestMove(true);
                int num2 = LocalDB.getFewestMove(false);
                if (num > num2)
                    num = num2;
                fewestMoveText.text = num.ToString();

                num = LocalDB.getHighScore(true);
                num2 = LocalDB.getHighScore(false);
                if (num < num2)
                    num = num2;
                highScoreText.text = num.ToString();
            }
        }
        else if (deal1Toggle.isOn)
        {
            int winNum = LocalDB.getGameWinCount(false);
            gameWinText.text = winNum.ToString();

            int playNum = LocalDB.getPlayCount(false);
            playText.text = playNum.ToString();

            if (winNum <= 0 || playNum <= 0)
            {
                winRateText.text = "0%";
                fastestTimeText.text = "--:--:--";
                fewestMoveText.text = "---";
                highScoreText.text = "0";
            }
            else
            {
                winRateText.text = (int)System.Math.Round(winNum * 100f / playNum) + "%";

                int time = LocalDB.getFastestWinTime(false);
                fastestTimeText.text = Tools.convertToMinuteTime(time * 1000);

                int num = LocalDB.getFewestMove(false);
                fewestMoveText.text = num.ToString();

                num = LocalDB.getHighScore(false);
                highScoreText.text = num.ToString();
            }
        }
        else if (deal3Toggle.isOn)
        {
            int winNum = LocalDB.getGameWinCount(true);
            gameWinText.text = winNum.ToString();

            int playNum = LocalDB.getPlayCount(true);
            playText.text = playNum.ToString();

            if (winNum <= 0 || playNum <= 0)
            {
                winRateText.text = "0%";
                fastestTimeText.text = "--:--:--";
                fewestMoveText.text = "---";
                highScoreText.text = "0";
            }
            else
            {
                winRateText.text = (int)System.Math.Round(winNum * 100f / playNum) + "%";

                int time = LocalDB.getFastestWinTime(true);
                fastestTimeText.text = Tools.convertToMinuteTime(time * 1000);

                int num = LocalDB.getFewestMove(true);
                fewestMoveText.text = num.ToString();

                num = LocalDB.getHighScore(true);
                highScoreText.text = num.ToString();
            }
        }
    }

    public void onClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide();
    }

    public void onShare()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        RiseSdk.Instance.Share();
        // The new-card dialog is requested only while LocalDB reports no stored share key.
        if (!LocalDB.HasKeyHasShare())
        {
            MsgFacade.sendMsg(MsgDefine.MsgID.ShowGetNewCardDlg);
        }
    }

    public void onReset()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        // Nothing is changed here; stored figures are rewritten only when the confirmation dialog
        // leads to onResetYes.
        resetDlg.show(null, null);
    }

    /// <summary>
    /// All three toggle handlers ignore the state argument and just refresh, so the figures follow
    /// whichever toggle is now on; a toggle being switched off also triggers a refresh.
    /// </summary>
    public void onOverviewValueChange(bool state)
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        updateNum();
    }

    public void onDeal1ValueChange(bool state)
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        updateNum();
    }

    public void onDeal3ValueChange(bool state)
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        updateNum();
    }

    public void onResetYes()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        resetDlg.hide();

        //reset overview
        overviewToggle.isOn = false;
        // Switching off first makes this assignment a real change, so the overview tab ends up
        // selected even if it was already on; any refresh it triggers runs before the writes
        // below, which is why updateNum is called again at the end.
        overviewToggle.isOn = true;

        // Each figure is written for both modes with the same value: a large negative delta for
        // win and play counts, a fixed value for fastest time and fewest moves, and zero for high
        // score.
        int num = 9999999;
        LocalDB.updateGameWinCount(-num, true);
        LocalDB.updateGameWinCount(-num, false);
        LocalDB.updatePlayCount(-num, true);
        LocalDB.updatePlayCount(-num, false);
        LocalDB.updateFastestWinTime(999999, true);
        LocalDB.updateFastestWinTime(999999, false);
        LocalDB.updateFewestMove(999999, true);
        LocalDB.updateFewestMove(999999, false);
        LocalDB.updateHighScore(0, true);
        LocalDB.updateHighScore(0, false);

        updateNum();
    }

    public void onResetNo()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        resetDlg.hide();
    }
}
