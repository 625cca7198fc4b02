/*
 * Name-entry popup backed by the cloud service. Showing it signs in and asks NetManager for the
 * stored name; submitting sends the typed name, then waits in a coroutine for that earlier request
 * before deciding whether to close. hasReturn and curName are the state shared between the request
 * callback and the coroutine.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using XUtils;

/// <summary>
/// 输入姓名
/// </summary>
public class InputNameDlg : BasePopupUI
{
    public InputField input;
    public GameObject loading;
    public GameObject tip;

    private bool hasReturn = false;
    private string curName = string.Empty;

    void Awake()
    {
        trans = transform;
    }

    public override void show(object body, Action showCompleteEvent)
    {
        // Reset before the request starts, so a submit waits for this show's answer and not an
        // earlier one.
        hasReturn = false;
        IvyCloud.Instance.SignInCloud(() =>
        {
            NetManager.RequestName(name =>
            {
                hasReturn = true;
                curName = name;
            });

        });

        base.show(body, showCompleteEvent);
    }

    public void OnInputNameEnter()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        string name = input.text.Trim();
        // Trimming first means input of only spaces is ignored like an empty field.
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        loading.SetActive(true);
        NetManager.SubmitName(name, ok =>
        {
            StartCoroutine(SubmitName(name, ok));
        });
    }

    private IEnumerator SubmitName(string name, bool ok)
    {
        while (!hasReturn)
        {
            yield return null;
        }

        if (loading.activeInHierarchy)
        {
            loading.SetActive(false);
        }

        // The dialog closes if the server accepted the name or if it already is the player's
        // current name; otherwise the tip shows and the popup stays open.
        if (ok || string.Equals(curName, name))
        {
            hide(false, null);
        }
        else
        {
            tip.SetActive(true);
        }
    }

    public void OnClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        loading.SetActive(false);
    }
}
