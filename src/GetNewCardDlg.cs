/*
 * Offers the card back chosen by cardbackId, which is set on the component; using it changes the
 * current game's card back and stores the id in LocalDB before the dialog hides.
 */
using UnityEngine;
using XUtils;

public class GetNewCardDlg : BaseUI
{
    public int cardbackId;

    void Awake()
    {
        trans = transform;
    }

    public void OnClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide(false);
    }

    public void OnUse()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

        Game.instance.changeCardBack(cardbackId);
        LocalDB.updateCardBackId(cardbackId);

        hide(false);
    }
}
