/*
 * Lists the local best scores with their times: each show reads both arrays from Game and writes
 * them into the Score and Time children of the preset row transforms. Sharing uses the same
 * new-card rule as the other result dialogs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XUtils;

/// <summary>
/// 历史记录-游戏分数界面
/// </summary>
public class HighScoreDlg : BaseUI
{
    public Transform[] rankList;

    void Awake()
    {
        trans = transform;
    }

    public override void show(object body, Action showCompleteEvent)
    {
        base.show(body, showCompleteEvent);
        init();
    }


    public void onClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false);
    }

    public void onShare()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        RiseSdk.Instance.Share();

        if (!LocalDB.HasKeyHasShare())
        {
            MsgFacade.sendMsg(MsgDefine.MsgID.ShowGetNewCardDlg);
        }
    }

    private void init()
    {
		int[] scores = Game.instance.getRankScore();

		var times = Game.instance.getRankTime();

        int count = scores.Length;
        Transform rank = null;
        // Filled rows stop at whichever is shorter, the row list or the score array; e.g. 10 rows
        // and 3 scores fill only the first three, and the rest keep whatever text they had. times
        // is read with the same index, so it needs at least as many entries as are written.
        for (int i = 0, len = rankList.Length; i < len && i < count; i++)
        {
            rank = rankList[i];
            rank.Find("Score").GetComponent<Text>().text = scores[i].ToString();
            rank.Find("Time").GetComponent<Text>().text =times[i];
        }
    }
}
