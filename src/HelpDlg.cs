/*
 * Help screen with four toggles; each puts its own text from Global into one shared Text when
 * switched on, and every change, on or off, plays the button sound.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class HelpDlg : BaseUI {
    public Text local;
    public Toggle rulesToggle;
    public Toggle scoringToggle;
    public Toggle gameToggle;
    public Toggle dailyToggle;

    void Awake()
    {
        trans = transform;
    }

    public override void show(object body, Action showCompleteEvent)
    {
        base.show(body, showCompleteEvent);
        // A Unity Toggle raises its value-changed event only when isOn actually changes, so
        // switching it off then on makes onRulesValueChange run and show the rules text even if
        // that toggle was already on.
        rulesToggle.isOn = false;
        rulesToggle.isOn = true;
    }

    public void onClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false);
    }

    public void onRulesValueChange(bool state)
    {
        if (state)
        {
            local.text = Global.rulesHelpTxt;
        }
        // The sound sits outside the if, so a toggle being switched off also plays it.
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
    }

    public void onScoringValueChange(bool state)
    {
        if (state)
        {
            local.text = Global.scoringHelpTxt;
        }
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

    }
        
    public void onGameValueChange(bool state)
    {
        if (state)
        {
            local.text = Global.gameHelpTxt;
        }
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
    }

    public void onDailyValueChange(bool state)
    {
        if (state)
        {
            local.text = Global.dailyHelpTxt;
        }
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

    }
}
