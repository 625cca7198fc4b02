/*
 * Stock pile: cards added here land face down, nothing can be dragged from it or dropped onto it,
 * and a tap deals through the game's rules. In Vegas mode it shows the deals left in place of the
 * normal panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class DealFromAnchor : CardAnchor
{
    public GameObject normalPanel;
    public GameObject vegasPanel;
    public GameObject vegasOutFlips;
    public GameObject vegasDealsLeft;
    public Text vegasDealsLeftNum;
    /// <summary>
    /// The card is turned face down at once; the slow move speed is set only after it lands.
    /// </summary>
    public override void addCard(Card card, System.Action action = null, int delay = 0)
    {
        base.addCard(card, () =>
        {
            if (action != null) action();
            card.setSlowMoveSpeed();
        }, delay);
        card.setHidden(true, false);
    }

    /// <summary>
    /// Returning null means callers are never offered a top card from the stock.
    /// </summary>
    public override Card getTopCard()
    {
        return null;
    }

    public override bool tapCard()
    {
        Game.instance.getRules().dealCardWhenTapFrom();
        DelayInvoke.delayDo(() => { Game.instance.updateAutoCollectDlg(); }, 0.03f);
        updateDealsLeft();
        return true;
    }

    #region shutDown function
    public override bool canBuildCard(Card card)
    {
        return false;
    }
    public override bool canDropCard()
    {
        return false;
    }

    public override bool canMovable(int startIdx)
    {
        return false;
    }

    /// <summary>
    /// Every card stays face down, whatever count is passed.
    /// </summary>
    public override void setHiddenCount(int mCount, bool resetPos, bool turn = false)
    {
        base.setHiddenCount(cardCount, resetPos, turn);
    }

    public override int getHiddenCount()
    {
        return cardCount;
    }

    /// <summary>
    /// Shifted by one, so the first card reports 1, and a missing card or an empty stock reports 0.
    /// </summary>
    public override int getCardIdx(Card card)
    {
        return base.getCardIdx(card) + 1;
    }
    #endregion

    public override void updateDealsLeft()
    {
        if (Game.instance.getRules().isVegasMode())
        {
            normalPanel.SetActive(false);
            vegasPanel.SetActive(true);
            int dealLeft = Game.instance.getRules().getDealsLeft();
            if (dealLeft <= 0)
            {
                vegasOutFlips.SetActive(true);
                vegasDealsLeft.SetActive(false);
            }
            else
            {
                vegasOutFlips.SetActive(false);
                vegasDealsLeft.SetActive(true);
                vegasDealsLeftNum.text = dealLeft + " MORE";
            }
        }
        else
        {
            normalPanel.SetActive(true);
            vegasPanel.SetActive(false);
        }
    }

    public override bool isExistShow(Deck.CardData data)
    {
        if (cardList == null || cardCount <= 0) return false;
        if (data.value == -1 && data.suit == Card.ANY) return true;
        // The stock is drawn from its last card: in three-card deal every third card counted from
        // the top, plus the bottom card, is one that could come up.
        int space = LocalDB.solitaireDeal3 ? 3 : 1;
        // With 10 cards in three-card deal this checks indices 7, 4 and 1, and index 0 is checked
        // below.
        for (int i = cardCount - space; i > 0; i -= space)
        {
            if (checkCard(data, cardList[i]))
            {
                return true;
            }
        }
        if (checkCard(data, cardList[0]))
        {
            return true;
        }
        return false;
    }
}
