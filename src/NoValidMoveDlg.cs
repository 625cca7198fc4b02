/*
 * Popup for when no valid move is left. It stops the clock while shown and offers replaying the
 * deal, a new game or a winning deal, plus a toggle whose state is stored in LocalDB as the
 * no-valid-move notice setting. In a daily game both new-game buttons fall back to replaying the
 * same deal.
 */
using UnityEngine;
using System;
using XUtils;
using UnityEngine.UI;

public class NoValidMoveDlg : BasePopupUI

{
    public Toggle noNoticeTg;
    void Awake()
    {
        trans = transform;
    }

    public override void show(object body, Action showCompleteEvent)
    {
        base.show(body, showCompleteEvent);
        init();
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

    private void init()
    {
        // Any stored value above 0 leaves the toggle off; 0 or below turns it on. Changing isOn
        // here can raise OnToggleChange, which writes 0 or 1 back.
        if (LocalDB.getNoValidNotice() > 0)
        {
            noNoticeTg.isOn = false;
        }
        else
        {
            noNoticeTg.isOn = true;
        }
    }

    public void OnReplay()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false);
        Game.instance.restartGame();
    }

    public void OnNewGame()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false);
        if (Game.instance.getGameMode() == Game.GameMode.Daily)
        {
            // OnReplay plays the sound and calls hide again before restarting, so a daily game
            // replays its deal rather than getting a new one.
            OnReplay();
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
    public void OnWinning()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false);
        // Daily games cannot get a Winning deal; they replay instead.
        if (Game.instance.getGameMode() == Game.GameMode.Daily)
        {
            OnReplay();
        }
        else
        {
            Game.instance.startNewGame(Game.GameMode.Winning);
        }
    }

    /// <summary>
    /// The toggle ("don't remind me") on stores 0, notice off; off stores 1, notice on.
    /// </summary>
    public void OnToggleChange(bool state)
    {
        if (state)
        {
            LocalDB.updateNoValidNotice(0);
        }
        else
        {
            LocalDB.updateNoValidNotice(1);
        }
    }

    public void OnClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false);
    }
}
