/*
 * Waste pile: dealt cards arrive face up, only the top three are fanned to the left, and nothing
 * can be dropped onto it. Every add resets sibling order and moves only the cards whose slots may
 * have changed. Removing a card lays the pile out again only during auto-move.
 */
using UnityEngine;

public class DealToAnchor : CardAnchor
{
    public override void addCard(Card card, System.Action action = null, int delay = 0)
    {
        if (shakingCard) stopShakeCard();
        cardCount++;
        cardList.Add(card);

        card.setHidden(false, true);
        resetAllCardsSibling();
        // Only the last three indices are moved; setCardPos skips negative indices when there are
        // fewer cards. The action runs once, when the new card lands.
        setCardPos(cardCount - 3, null);
        setCardPos(cardCount - 2, null);
         setCardPos(cardCount - 1, () =>
        {
            if (action != null) action();
            card.setSlowMoveSpeed();
        });
    }

    /// <summary>
    /// Adds up to three cards, skips null entries, and needs an array of at least three. Five slots
    /// are laid out again: when three cards arrive they take the three fanned places, and the two
    /// cards they cover move to the back slot.
    /// </summary>
    public override void add3Card(params Card[] cards)
    {
        if (shakingCard) stopShakeCard();
        if (cards[0])
        {
            cardList.Add(cards[0]);
            cardCount++;
            cards[0].setSlowMoveSpeed();
            cards[0].setHidden(false, true);
        }
        if (cards[1])
        {
            cardList.Add(cards[1]);
            cardCount++;
            cards[1].setSlowMoveSpeed();
            cards[1].setHidden(false, true);
        }
        if (cards[2])
        {
            cardList.Add(cards[2]);
            cardCount++;
            cards[2].setSlowMoveSpeed();
            cards[2].setHidden(false, true);
        }
        resetAllCardsSibling();
        setCardPos(cardCount - 5, null);
        setCardPos(cardCount - 4, null);
        setCardPos(cardCount - 3, null);
        setCardPos(cardCount - 2, null);
        setCardPos(cardCount - 1, null);
    }

    public override bool canBuildCard(Card card)
    {
        return false;
    }

    public override bool canDropCard()
    {
        return false;
    }

    /// <summary>
    /// Always zero hidden, ignoring the count and turn arguments.
    /// </summary>
    public override void setHiddenCount(int mCount, bool resetPos, bool turn = false)
    {
        base.setHiddenCount(0, resetPos);
    }

    protected override void setCardPos(int idx, System.Action action = null, int delay = 0)
    {
        if (idx < 0 || idx >= cardCount) return;
        cardList[idx].setPos(this, getCardPos(idx), idx, action, delay);
    }
    /// <summary>
    /// Offsets are measured from the top card: the top card sits at 0, the one below at minus
    /// spaceX, and all lower cards at minus twice spaceX. With spaceX 30 and five cards, index 4
    /// gets 0, index 3 gets -30 and indices 0 to 2 get -60.
    /// </summary>
    protected override Vector2 getCardPos(int idx)
    {
        Vector2 t;
        int end = cardList.Count - 1;

        if (idx == end)
        {
            t = Vector2.zero;
        }
        else if (idx == end - 1)
        {
            t = new Vector2(-spaceX, 0);
        }
        else
        {
            t = new Vector2(-spaceX * 2, 0);
        }
        return t;
    }

    /// <summary>
    /// Restores the normal move speed that was set slow on arrival. A full layout happens only in
    /// the CardAutoMove state.
    /// </summary>
    public override Card popCard()
    {
        card = base.popCard();
        card.resetMoveSpeed();
        if (Game.instance.getCurState() == Game.GameState.CardAutoMove) resetAllCardPos(null, false, 1);
        return card;
    }



    public override bool isExistShow(Deck.CardData data)
    {
        if (cardList == null || cardCount <= 0) return false;
        if (data.value == -1 && data.suit == Card.ANY) return true;
        int space = LocalDB.solitaireDeal3 ? 3 : 1;
        // Unlike the stock, the search starts at the top card: 7 cards in three-card deal checks
        // indices 6 and 3, and index 0 is checked below.
        for (int i = cardCount - 1; i > 0; i -= space)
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
