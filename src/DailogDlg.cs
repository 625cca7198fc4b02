/*
 * Dialog with only the show and hide behavior inherited from BaseUI.
 */
using UnityEngine;

public class DailogDlg : BaseUI
{
}
