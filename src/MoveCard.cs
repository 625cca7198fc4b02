/*
 * Holds the cards picked up from a CardAnchor while they are dragged, along with a highlight
 * rectangle sized around them. initFromAnchor copies cards from a start index into cardList, and
 * begainMove pops them off the anchor and reparents them here. movePos then drags them, while
 * release, unPack or shakeCard hand them back or end the grab. clear resets the count and anchor,
 * so release and shakeCard leave the object empty for reuse.
 */
using UnityEngine;

public class MoveCard : MonoBehaviour
{
	private int cardCount = 0;
	private CardAnchor cardAnchor;
	private Transform trans;
    private RectTransform rTrans;
	/// <summary>
	/// Holds at most 13 cards; a fourteenth addCard call throws IndexOutOfRangeException.
	/// </summary>
	private Card[]cardList = new Card[MAX_CARDS];
	private static int MAX_CARDS = 13;
    private Card[] cardStack;
    public RectTransform grabEffect;
    private float effectHeight;
    public int offsetHeight = 28;
    private float effectWidth;
    public int offsetWidth = 28;
    private Vector2 point;
	void Awake()
	{
		trans = transform;
        rTrans = trans.GetComponent<RectTransform>();
        hideEffect();

	}
    public void initFromAnchor(CardAnchor anchor, int startIdx)
    {
        setAnchor(anchor);
        // cardStack is only a temporary buffer filled by the anchor and is nulled once its cards
        // are copied.
        anchor.getCardStack(startIdx, out cardStack);
        int num = cardStack.Length;
        for (int i = 0; i < num; ++i)
        {
            addCard(cardStack[i]);
        }
        cardStack = null;
    }
	public void addCard(Card card)
	{
		cardList[cardCount++] = card;
	}

    public void setEffectPos()
    {
        // Covers one card plus one spacing step per extra card, plus padding; e.g. height 100,
        // spacing 30, 3 cards and offset 28 give 100+60+28 = 188.
        effectHeight = cardAnchor.getHeight() + cardAnchor.getSpaceY() * (cardCount - 1) + offsetHeight;
        effectWidth = cardAnchor.getWidth() + offsetWidth;
        grabEffect.sizeDelta = new Vector2(effectWidth, effectHeight);
        SetEffectPos();
    }
    public void SetEffectPos()
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(getRTrans(), Camera.main.WorldToScreenPoint(cardList[0].getPosition()),
            Camera.main, out point);
        // Lowers the effect by half the extra stack length to centre it on the stack; with spacing
        // 30 and 3 cards that is 30.
        grabEffect.anchoredPosition = new Vector2(point.x, point.y - cardAnchor.getSpaceY() * (cardCount - 1) * 0.5f);
    }
    public void hideEffect()
    {
        // The effect is parked at (1000,1000) rather than disabled.
        grabEffect.anchoredPosition = Vector2.one * 1000;
    }
	public void begainMove()
	{
		// popCard runs once per held card, removing that many cards from the anchor.
		for(int i = 0; i < cardCount; ++i)
		{
			cardAnchor.popCard();
            cardList[i].setParent(trans);
		}

	}

	public void clear()
	{
		cardCount = 0;
		cardAnchor = null;
		for(int i = 0; i < MAX_CARDS; ++i)
		{
			cardList[i] = null;
		}
	}

    public void release()
	{
		if( cardCount > 0 && cardAnchor != null )
		{
			for(int i = 0; i < cardCount; ++i)
			{
                cardAnchor.addCard(cardList[i], null, 0);
			}
		}
		clear();
    }
    public void unPack()
    {
        // cardTweenMove is off only while the cards go back, and unlike release this does not call
        // clear, so the cards stay listed.
        Game.cardTweenMove = false;
        if (cardCount > 0 && cardAnchor != null)
        {
            for (int i = 0; i < cardCount; ++i)
            {
                cardAnchor.addCard(cardList[i], null, 0);
            }
        }
        Game.cardTweenMove = true;
    }
    public void release(int delay)
    {
        if (cardCount > 0 && cardAnchor != null)
        {
            for (int i = 0; i < cardCount; ++i)
            {
                cardAnchor.addCard(cardList[i], null, delay);
                // Staggers the delays; starting at 2 with three cards gives 2, 3, 4.
                ++delay;
            }
        }
        clear();
    }

    public void movePos(Vector2 deltaPos)
    {
        for(int i = 0; i < cardCount; ++i)
        {
            cardList[i].movePos(deltaPos);
        }
        grabEffect.anchoredPosition = new Vector2(cardList[0].getRectTrans().anchoredPosition.x, cardList[0].getRectTrans().anchoredPosition.y - cardAnchor.getSpaceY() * (cardCount - 1) * 0.5f);
    }

    public void setAnchor(CardAnchor anchor)
	{
		cardAnchor = anchor;
	}
	
	public Card getTopCard()
	{
		return cardList[0];
	}

	public Transform getTrans()
	{
		return trans;
	}

    public RectTransform getRTrans()
    {
        return rTrans;
    }
	public int getCardCount()
	{
		return cardCount;
	}

	public Card[] getCardList()
	{
		return cardList;
	}

	public CardAnchor getCardAnchor()
	{
		return cardAnchor;
	}

    public void shakeCard()
    {
        hideEffect();
        if(cardCount > 0 && cardAnchor != null)
        {
            // Toggles the anchor's shaking, starting it at the index of the first held card.
            if(cardAnchor.isShakingCard())
            {
                cardAnchor.stopShakeCard();
            }
            else
            {
                cardAnchor.startShakeCard(cardAnchor.getCardIdx(cardList[0]));
            }
        }
        clear();
    }
}
