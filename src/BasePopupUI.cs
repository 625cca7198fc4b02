/*
 * Popup version of BaseUI that plays an open or close sound around the base show and hide and
 * toggles the optional mask background and mask button. The masks are turned on after the base
 * show starts and off before the base hide runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BasePopupUI : BaseUI
{
    public Image maskBg;

    public Image maskButton;
    public override void show(object body, Action showCompleteEvent)
    {
        AudioPlayer.instance.playSound(Global.GameSound.ui_open.ToString());
        base.show(body, showCompleteEvent);
        if (maskBg != null)
            maskBg.gameObject.SetActive(true);
        if (maskButton != null)
            maskButton.gameObject.SetActive(true);
    }
    public override void hide(bool immediate = false, Action hideCompleteEvent = null)
    {
        AudioPlayer.instance.playSound(Global.GameSound.ui_close.ToString());
        if (maskBg != null)
            maskBg.gameObject.SetActive(false);
        if (maskButton != null)
            maskButton.gameObject.SetActive(false);

        base.hide(immediate, hideCompleteEvent);
    }
}
