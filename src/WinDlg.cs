/*
 * Runs the victory popup: showing it fills the score and move counts from Game, plays the victory
 * sound and sets the game mode to None. When the show animation ends, time scale is set to 0,
 * pausing time-scaled updates. It is set back to 1 only when the hide animation ends, so leaving
 * the dialog other than through hide leaves time paused. Buttons start a new game, close to the
 * options dialog, or share.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WinDlg : BasePopupUI
{
    public Text scoreText;
    public Text movesText;

    private void Awake()
    {
        trans = transform;
    }

    public override void show(object body,Action showCompleteEvent)
    {
        base.show(body, showCompleteEvent);

        scoreText.text = Game.instance.getGameScore().ToString();
        movesText.text = Game.instance.getMoveCount().ToString();

        AudioPlayer.instance.playSound(Global.GameSound.victory.ToString());
        Game.instance.setGameMode(Game.GameMode.None);
    }

    public override void hide(bool immediate = false, Action hideCompleteEvent = null)
    {
        base.hide(immediate, hideCompleteEvent);
    }

    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();
        Time.timeScale = 0;
    }

    public override void HideAnimationEnd(bool immediate)
    {
        base.HideAnimationEnd(immediate);
        Time.timeScale = 1;
    }

    public void onStartNewGame()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide();

        // A new game starts only once the evaluate key exists; until then, the evaluate dialog is
        // requested instead.
        if (!LocalDB.HasKeyHasEvaluate())
        {
            MsgFacade.sendMsg(MsgDefine.MsgID.ShowEvaluateDlg);
        }
        else
        {
            // Vegas rules take precedence over the all-winning setting; with neither set, a random
            // deal starts.
            if (LocalDB.allwinning && !LocalDB.solitaireRuleVegas)
            {
                Game.instance.startNewGame(Game.GameMode.Winning, string.Empty);
            }
            else if (LocalDB.solitaireRuleVegas)
            {
                Game.instance.startNewGame(Game.GameMode.VegasMode, string.Empty);
            }
            else
            {
                Game.instance.startNewGame(Game.GameMode.Random, string.Empty);
            }
        }
    }

    public void onClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide();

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
