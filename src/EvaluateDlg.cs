/*
 * Rating prompt that stops the game clock while it is on screen. Either button deals a new game in
 * the mode the rule settings pick, but only OnGo also calls RiseSdk Rate and records that the
 * player rated.
 */
using UnityEngine;
using System;
using XUtils;

public class EvaluateDlg : BasePopupUI
{
    void Awake()
    {
        trans = transform;
    }

    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();
        // A time scale of 0 freezes time-driven updates behind the popup; HideAnimationEnd
        // restores 1.
        Time.timeScale = 0f;
    }

    public override void HideAnimationEnd(bool immediate)
    {
        base.HideAnimationEnd(immediate);
        Time.timeScale = 1f;
    }

    public void OnGo()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        RiseSdk.Instance.Rate();

        // Vegas rules win over all-winning: all-winning gives a Winning deal only when Vegas is
        // off.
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

        // Only this button writes the evaluate flag; closing the prompt leaves it unset.
        LocalDB.setHasEvaluate();
        hide(false, null);
    }

    public void OnClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        // Declining still deals a new game, in the mode the settings choose.
        Game.instance.startNewGame(LocalDB.allwinning && !LocalDB.solitaireRuleVegas ? Game.GameMode.Winning : (LocalDB.solitaireRuleVegas ? Game.GameMode.VegasMode : Game.GameMode.Random));
        hide(false, null);
    }
}
