/*
 * Default animator with empty start and per-frame hooks, whose OnEnd returns every card to its
 * suit's home anchor.
 */
using UnityEngine;

public class BaseAnimator
{
    public TransInfo[] transInfoLists;
    public BaseAnimator()
    {
    }

    public virtual void OnStart(AnimatorCtrl ctrl)
    {
    }

    public virtual void OnAnimator(AnimatorCtrl ctrl)
    {
    }

    public virtual void OnEnd(AnimatorCtrl ctrl)
    {
        for (int i = 0; i < ctrl.length; ++i)
        {
            int suit = ctrl.cards[i].getSuit();
            // i % 13 is the card's original pile slot under the suit * 13 + j layout built by
            // InitCards.
            ctrl.cards[i].setPos(Game.instance.solitaireCardAnchors[ctrl.suits[suit]], Vector2.zero, i % 13, ctrl.AddCount, 0);
            ctrl.cards[i].transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
    }
}
