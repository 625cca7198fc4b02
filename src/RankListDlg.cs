/*
 * Daily leaderboard with three tabs (high score, first game and fewest moves), picked by toggles
 * whose value-changed handlers fill one shared list of name and value Text fields. Each tab reads
 * a NetManager string table where row 0 is the player's own entry, rows from 1 are ranked entries,
 * column 1 is a name and column 2 a value. The high-score tab uses its table as it is. The other
 * two use theirs when a NetManager flag says it is done, and otherwise show placeholders and load
 * it. Replay starts the daily deal for the date kept in data.
 */
using UnityEngine;
using System;
using XUtils;
using UnityEngine.UI;

/// <summary>
/// 每日排行榜
/// </summary>
public class RankListDlg : BaseUI
{
    /// <summary>
    /// Static and passed as the first argument of each LoadRankingData call; nothing in this class
    /// changes it.
    /// </summary>
    static public int index = 0;

    /// <summary>
    /// Set by init on every show; OnRePlay builds the daily date from it.
    /// </summary>
    DailyOfMonthData data;
    public Text dateTxt;
    public Toggle highScoreTg;
    public Toggle firstGameTg;
    public Toggle fewestMovesTg;
    public Loaclize score;
    public Text[] namesTxt;
    public Text[] scoresTxt;
    public Text myScoreTxt;
    public Text myTimeTxt;
    public Text myMovesTxt;
    public Text bestTimeTxt;
    public GameObject myScoresGo;
    public GameObject myMovesGo;
    public ScrollRect scoll;
    public GameObject Loading;
    void Awake()
    {
        trans = transform;
    }

    public override void show(object body, Action showCompleteEvent)
    {
        base.show(body, showCompleteEvent);
        init();
    }

    public override void hide(bool immediate = false, Action hideCompleteEvent = null)
    {
        base.hide(immediate, hideCompleteEvent);
        // Clearing all three toggles makes the next init's turning on of highScoreTg a real
        // change, so OnHighScoreChange fires and refills the list.
        highScoreTg.isOn=false;
        firstGameTg.isOn = false;
        fewestMovesTg.isOn = false;
    }

    private void init()
    {
        data = Global.dailydata[LocalDB.getCurDailyData()];
        dateTxt.text = data.year % 100 + "/" + data.month + "/"
           + LocalDB.getInDailyDay();
        // Turning this toggle on raises OnHighScoreChange, which does the first fill of the list.
        highScoreTg.isOn = true;
        firstGameTg.isOn = false;
        fewestMovesTg.isOn = false;
    }

    public void OnHighScoreChange(bool state)
    {
        if(state)
        {
            // Resets the scroll position to (1, 1), so each tab starts from the top of the list.
            scoll.normalizedPosition=Vector2.one;
            Loading.SetActive(false);
            // The list has one row fewer than the table because row 0 is the player; e.g. an
            // 11-row table fills namesTxt[0] to [9] from rows 1 to 10, so namesTxt and scoresTxt
            // need that many entries.
            for(int i=0;i<NetManager.highScoreRankInfo.GetLength(0)-1;i++)
            {
                namesTxt[i].text = NetManager.highScoreRankInfo[i + 1, 1];
                scoresTxt[i].text = NetManager.highScoreRankInfo[i + 1, 2];
            }
            // A stored value of "0" means the player has no score yet, shown as dashes.
            if (string.Equals(NetManager.highScoreRankInfo[0, 2], "0"))
            {
                myScoreTxt.text = "----";
            }
            else
            {
                myScoreTxt.text = NetManager.highScoreRankInfo[0, 2];
            }
            score.key = "score";
            score.OnLocalize();
            myScoresGo.SetActive(true);
            myMovesGo.SetActive(false);

            SetBestTimeTextData();
        }
    }

    private void SetBestTimeTextData()
    {
        // A time of "00:00" means no recorded time and shows as --:--; bestTimeTxt shows the top
        // entry from row 1.
        if (string.Equals(NetManager.bestTimeRankInfo[0, 2], "00:00"))
        {
            myTimeTxt.text = "--:--";
        }
        else
        {
            myTimeTxt.text = NetManager.bestTimeRankInfo[0, 2];
        }
        bestTimeTxt.text = NetManager.bestTimeRankInfo[1, 2];

    }

    public void OnFirstGameChange(bool state)
    {
        if (state)
        {
            scoll.normalizedPosition = Vector2.one;
            Loading.SetActive(false);
            // A table already loaded is shown straight away, with no request.
            if (NetManager.firstGameHasDone)
            {
                SetfirstGameTextData();
                score.key = "score";
                score.OnLocalize();
                myScoresGo.SetActive(true);
                myMovesGo.SetActive(false);
                return;
            }
            // Dashes cover as many rows as the table will fill, so names from another tab are not
            // left showing while loading.
            for (int i = 0; i < NetManager.firstGameRankInfo.GetLength(0) - 1; i++)
            {
                namesTxt[i].text ="----";
                scoresTxt[i].text = "----";
            }           

            myScoreTxt.text = "----";

            score.key = "score";
            score.OnLocalize();
            myScoresGo.SetActive(true);
            myMovesGo.SetActive(false);

            Loading.SetActive(true);
            // On failure the placeholders remain and the loading indicator stays visible. A table
            // that comes in after another tab was chosen or the dialog closed is kept, not shown.
            NetManager.LoadRankingData(index, 2, ok =>
            {
                if (!ok || !firstGameTg.isOn)
                    return;
                SetfirstGameTextData();
                Loading.SetActive(false); 
            });
        }
    }

    private void SetfirstGameTextData()
    {
        for (int i = 0; i < NetManager.firstGameRankInfo.GetLength(0) - 1; i++)
        {
            namesTxt[i].text = NetManager.firstGameRankInfo[i + 1, 1];
            scoresTxt[i].text = NetManager.firstGameRankInfo[i + 1, 2];
        }

        if (string.Equals(NetManager.firstGameRankInfo[0, 2], "0"))
        {
            myScoreTxt.text = "----";
        }
        else
        {
            myScoreTxt.text = NetManager.firstGameRankInfo[0, 2];
        }

        // Same time display as SetBestTimeTextData, so this tab also refreshes the player's time.
        if (string.Equals(NetManager.bestTimeRankInfo[0, 2], "00:00"))
        {
            myTimeTxt.text = "--:--";
        }
        else
        {
            myTimeTxt.text = NetManager.bestTimeRankInfo[0, 2];
        }
        bestTimeTxt.text = NetManager.bestTimeRankInfo[1, 2];
    }

    public void OnFewsetMovesChange(bool state)
    {
        if (state)
        {
            Loading.SetActive(false);
            scoll.normalizedPosition = Vector2.one;
            // Mirrors the first-game tab, but the own-value row switches to moves and the load
            // passes 3 as its second argument; a late or failed answer is handled the same way.
            if (NetManager.fewestMovesHasDone)
            {
                SetfewestMovesTextData();
                score.key = "moves";
                score.OnLocalize();
                myScoresGo.SetActive(false);
                myMovesGo.SetActive(true);
                return;
            }
            for (int i = 0; i < NetManager.fewestMovesRankInfo.GetLength(0) - 1; i++)
            {
                namesTxt[i].text = "----";
                scoresTxt[i].text = "----";
            }
            myMovesTxt.text = "----";          
                     
            score.key = "moves";
            score.OnLocalize();
            myScoresGo.SetActive(false);
            myMovesGo.SetActive(true);

            Loading.SetActive(true);
            NetManager.LoadRankingData(index, 3, ok =>
            {
                if (!ok || !fewestMovesTg.isOn)
                    return;
                SetfewestMovesTextData();
                Loading.SetActive(false);
            });
        }
    }

    private void SetfewestMovesTextData()
    {
        for (int i = 0; i < NetManager.fewestMovesRankInfo.GetLength(0) - 1; i++)
        {
            namesTxt[i].text = NetManager.fewestMovesRankInfo[i + 1, 1];
            scoresTxt[i].text = NetManager.fewestMovesRankInfo[i + 1, 2];
        }

        // "0" as the player's own moves shows dashes, as with scores.
        if (string.Equals(NetManager.fewestMovesRankInfo[0, 2], "0"))
        {
            myMovesTxt.text = "----";
        }
        else
        {
            myMovesTxt.text = NetManager.fewestMovesRankInfo[0, 2];
        }
    }

    public void OnRePlay()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(true);
        // Both this dialog and the daily victory dialog are hidden immediately, and HideDailyDlg
        // closes the daily screen before the new game starts.
        Game.instance.dailyVictoryDlg.hide(true);
        MsgFacade.sendMsg(MsgDefine.MsgID.HideDailyDlg);
        // The date is rebuilt from the year and month in data and the day stored in LocalDB, then
        // formatted with Global.format; data is set by init, so the dialog must have been shown
        // first.
        Game.instance.startNewGame(Game.GameMode.Daily, new DateTime(data.year, data.month, LocalDB.getInDailyDay()).ToString(Global.format));
    }

    public void OnClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false);
    }
}
