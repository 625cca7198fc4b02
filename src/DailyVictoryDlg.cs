/*
 * Shows the result screen after a daily game. When shown, it fills in the daily date, this game's
 * score, moves and time, and the top values from the three leaderboard tables held by NetManager,
 * then clears the game mode. Its buttons replay the same daily deal, open the leaderboard, share,
 * or close, with dialogs opened and hidden through MsgFacade messages.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using XUtils;

public class DailyVictoryDlg : BaseUI
{
    public Text dateTxt;
    public Text scoreTxt;
    public Text bestScoreTxt;
    public Text movesTxt;
    public Text bestMovesTxt;
    public Text timeTxt;
    public Text bestTimeTxt;

    void Awake()
    {
        trans = transform;
    }

    public override void show(object body, Action showCompleteEvent)
    {
        base.show(body, showCompleteEvent);
        init();
    }

    private void init()
    {
        // The year is cut to two digits by % 100, so the text reads year/month/day, with the day
        // taken from LocalDB rather than from the month data.
        DailyOfMonthData monthData = Global.dailydata[LocalDB.getCurDailyData()];
        dateTxt.text = monthData.year % 100 + "/" + monthData.month + "/"
           + LocalDB.getInDailyDay();
        scoreTxt.text = Game.instance.getGameScore().ToString();
        movesTxt.text = Game.instance.getMoveCount().ToString();
        // The game time is multiplied by 1000 and truncated before formatting, so 75.4 becomes
        // 75400.
        timeTxt.text = Tools.convertToMinuteTime((int)(Game.instance.getGameTime() * 1000));

        SetBestScoreInfo();
        SetBestMoveInfo();
        SetBestTimeInfo();

        // The mode goes to None only after the stats above are read; OnRePlay sets it back to
        // Daily.
        Game.instance.setGameMode(Game.GameMode.None);
    }

    public void SetBestScoreInfo()
    {
        // Row 1 of each rank table is its first-ranked entry and column 2 holds its value,
        // matching how RankListDlg reads the same tables.
        bestScoreTxt.text = NetManager.highScoreRankInfo[1,2];
    }

    public void SetBestMoveInfo()
    {
        bestMovesTxt.text = NetManager.fewestMovesRankInfo[1, 2];
    }

    public void SetBestTimeInfo()
    {
        bestTimeTxt.text = NetManager.bestTimeRankInfo[1, 2];
    }

    public void OnRePlay()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        // init left the mode at None, so Daily must be set again before restartGame replays the
        // deal.
        Game.instance.setGameMode(Game.GameMode.Daily);
        Game.instance.restartGame();
        hide(true);
        MsgFacade.sendMsg(MsgDefine.MsgID.HideDailyDlg);
    }
    public void OnRanking()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        MsgFacade.sendMsg(MsgDefine.MsgID.LoadingRanking);

    }
    public void OnShare()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

        RiseSdk.Instance.Share();

        // The new-card dialog opens only while LocalDB has no share key.
        if (!LocalDB.HasKeyHasShare())
        {
            MsgFacade.sendMsg(MsgDefine.MsgID.ShowGetNewCardDlg);
        }
    }
    public void OnClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        MsgFacade.sendMsg(MsgDefine.MsgID.HideDailyWinDlg);
    }
}
