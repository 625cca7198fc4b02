/*
 * Game menu popup that stops the clock while visible and offers a new deal, a restart of the
 * current deal, a winning deal, and links to statistics and scores. The show body must be a boxed
 * bool: it decides whether the tap tip and close button appear, and NewRecordDlg opens this menu
 * with false. The winning-deal button is disabled under Vegas rules.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using XUtils;

public class GameOptionDlg : BasePopupUI {
    public GameObject tapTip;
    public GameObject close;
    public Button winningDeal;

    void Awake()
    {
        trans = transform;
    }

    public override void show(object body, Action showCompleteEvent)
    {
        base.show(body, showCompleteEvent);
        // Casting the body unboxes it, so a null or non-bool body throws here.
        tapTip.SetActive((bool)body);
        close.SetActive((bool)body);
        winningDeal.interactable = !LocalDB.solitaireRuleVegas;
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

    public void onClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false, null);
    }

    public void onStartNewGame()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        // The popup is hidden before the new game starts; the mode follows the same
        // Vegas-over-all-winning choice the other dialogs use.
        hide(false, null);

        if (LocalDB.allwinning && !LocalDB.solitaireRuleVegas)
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

    public void onRestartGame()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

        hide(false, null);
        Game.instance.restartGame();
    }

    public void onWinningDeal()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

        // Repeats the interactable check from show, so a Vegas game never gets a Winning deal even
        // if this handler is reached some other way.
        if (LocalDB.solitaireRuleVegas)
            return;

        hide(false, null);
        Game.instance.startNewGame(Game.GameMode.Winning);
    }

    public void onStatistics()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

        // Statistics and scores open through messages without hiding this menu.
        MsgFacade.sendMsg(MsgDefine.MsgID.ShowStatisticsDlg);
    }

    public void onScores()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        MsgFacade.sendMsg(MsgDefine.MsgID.ShowHighScoreDlg);
    }
}
