/*
 * Exit confirmation: OK hands the exit to RiseSdk, and No only hides the dialog.
 */
using UnityEngine;
using XUtils;

public class QuitDlg : BaseUI
{
    void Awake()
    {
        trans = transform;
    }

    public void OnOK()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        RiseSdk.Instance.OnExit();
    }

    public void OnNo()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false);
    }
}
