/*
 * Record dialog that fills in score, moves and rank, plays the victory sound, clears the game mode
 * and stops the clock while visible. Starting a new game first detours to the rating prompt while
 * LocalDB has no evaluate key, and that prompt then deals the game itself. Closing returns to the
 * game menu without its tap tip and close button.
 */
using UnityEngine;
using System;
using XUtils;
using UnityEngine.UI;

/// <summary>
/// 新纪录
/// </summary>
public class NewRecordDlg : BasePopupUI
{
    public Text scoreText;
    public Text movesText;
    public Text rankText;


    void Awake()
    {
        trans = transform;
    }

    /// <summary>
    ///  Misssion complete dialog
    /// </summary>
    /// <param name="body">body.</param>
    /// <param name="showCompleteEvent">show complete event.</param>
    public override void show(object body, Action showCompleteEvent)
    {
        base.show(body, showCompleteEvent);

        scoreText.text = Game.instance.getGameScore().ToString();
        movesText.text = Game.instance.getMoveCount().ToString();
        // getRankIdx is zero-based, so index 0 is shown as rank 1.
        rankText.text = (Game.instance.getRankIdx() + 1).ToString();

        AudioPlayer.instance.playSound(Global.GameSound.victory.ToString());
        // Set only after the values above are read from Game.
        Game.instance.setGameMode(Game.GameMode.None);
    }

    public override void hide(bool immediate = false, Action hideCompleteEvent = null)
    {
        base.hide(immediate, hideCompleteEvent);
    }

    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();
        Time.timeScale = 0f;
    }

    public override void HideAnimationEnd(bool immediate)
    {
        base.HideAnimationEnd(immediate);
        Time.timeScale = 1f;
    }

    public void onStartNewGame()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false);

        // In this branch no game is started here; EvaluateDlg deals it from either of its buttons.
        if (!LocalDB.HasKeyHasEvaluate())
        {
            MsgFacade.sendMsg(MsgDefine.MsgID.ShowEvaluateDlg);
        }
        else if (LocalDB.allwinning && !LocalDB.solitaireRuleVegas)
        {
            Game.instance.startNewGame(Game.GameMode.Winning);
        }
        else if (LocalDB.solitaireRuleVegas)
        {
            Game.instance.startNewGame(Game.GameMode.VegasMode);
        }
        else
        {
            Game.instance.startNewGame(Game.GameMode.Random);
        }
    }

    public void OnRecord()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        MsgFacade.sendMsg(MsgDefine.MsgID.ShowHighScoreDlg);
    }

    public void onClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false);
        // The false body is unboxed by GameOptionDlg.show to hide its tap tip and close button.
        MsgFacade.sendMsg(MsgDefine.MsgID.ShowGameOptionDlg, false);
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
}
