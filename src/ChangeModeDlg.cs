/*
 * Dialog offering one mode switch: after the base show it shows the option to Standard when Vegas
 * rules are on, otherwise the option to Vegas.
 */
using UnityEngine;
using System;

public class ChangeModeDlg : BaseUI
{
    public GameObject change2Standard;
    public GameObject change2Vegas;

    public override void show(object body = null, Action showCompleteEvent = null)
    {
        base.show(body, showCompleteEvent);

        change2Standard.SetActive(LocalDB.solitaireRuleVegas);
        change2Vegas.SetActive(!LocalDB.solitaireRuleVegas);
    }
}
