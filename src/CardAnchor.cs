/*
 * Base class for a pile of cards on the table. It keeps the ordered card list together with
 * cardCount and hiddenCount, places cards through setCardPos and the overridable getCardPos, and
 * answers the rule questions asked for dragging, dropping and hints. Rules come from setter calls
 * that fill the build, move and start fields, which canBuildCard, getCanMovableMinIdx, canMovable
 * and theNextCardData then read. A drag ends in canDropCard followed by addMovingCard, which takes
 * the cards from the game's moving card, records history and score, and checks for a win. Every
 * method here that changes the list also changes cardCount, keeping the two in step.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CardAnchor : MonoBehaviour
{

    #region public define
    /// <summary>
    /// Suit rule between neighbouring cards. RB and SameColor compare suit codes by parity; Diff
    /// and SameSuit compare the codes themselves.
    /// </summary>
    public enum SuitType
    {
        Any,
        RB,
        Diff,
        SameColor,
        SameSuit,
    }

    /// <summary>
    /// Rank rule between neighbours in canBuildCard and getCanMovableMinIdx. Asc means each card is
    /// one rank above the card under it, Dsc one below, Seq either way, and Any means no rank
    /// check.
    /// </summary>
    public enum SeqType
    {
        Any,
        Seq,
        Asc,
        Dsc,
    }

    /// <summary>
    /// How many cards may be picked up or dropped at once. PackNone allows none and PackOne allows
    /// one; the shown checks put no count limit on PackMulti or PackLimitByFreeCell.
    /// </summary>
    public enum Behavior
    {
        PackNone,
        PackOne,
        PackMulti,
        PackLimitByFreeCell,
    }

    /// <summary>
    /// Which rank an empty pile accepts, read by canBuildCard and theNextCardData.
    /// </summary>
    public enum StartSeq
    {
        Any,
        King,
        Ace,
    }
    public enum AnchorType
    {
        SeqSink,
        SuitSeqStack,
        DealFrom,
        DealTo,
        SpiderStack,
        FreeCellStack,
        FreeCellHold,
        Generic,
    }

    public AnchorType anchorType = AnchorType.Generic;

    #endregion

    protected float width;
    protected float height;
    protected float spaceY;
    protected float spaceX;

    /// <summary>
    /// This is static, so every anchor shares it. SeqSinkAnchor counts placed and removed sink
    /// cards with it to choose a score sound.
    /// </summary>
    public static int cardScoreIdx = 0;
    protected List<Card> cardList = new List<Card>();


    /// <summary>
    /// The face-down cards are at the bottom of the list, at indices 0 to hiddenCount minus one.
    /// </summary>
    protected int cardCount, hiddenCount;

    protected bool done;

    /// <summary>
    /// Vertical step between face-down cards in GenericAnchor's layout, in the same units as
    /// spaceY.
    /// </summary>
    public const float HIDDEN_SPACE_Y = 26;

    protected Transform trans;
    protected RectTransform rTrans;
    protected Image bg;
    protected RectTransform anchorParent;

    /// <summary>
    /// These are set afresh at the start of each addMovingCard or canDropCard call and carry
    /// nothing from one drop to the next.
    /// </summary>
    private MoveCard movingCard;
    private CardAnchor preAnchor;
    private Card[] moving_cardList;
    private bool unhide;

    protected Vector2 startMovePos, mouseDownPos, movedPos, movingPos, cardPos;
    private Vector2 over_curPos = Vector2.zero;

    private Vector3 pos;
    private Card topCard;

    protected SuitType buildSuit, moveSuit;
    protected SeqType buildSeq, moveSeq;
    protected Behavior dropBehavior, pickupBehavior;
    protected StartSeq startSeq;

    protected bool shakingCard = false, isMoving = false;
    protected int startShakeIdx = 0;
    protected Card card, cardShake;
    protected float posX;
    protected Vector2 curPos;
    protected int time = 0, startId = 0, moveId = 0;

    public int extraSiblingIdx;

    /// <summary>
    /// Caches components and derives card spacing from the anchor's own rect: a 100 by 140 rect
    /// gives spaceX 30 and spaceY 35. The anchor must have a parent transform.
    /// </summary>
    private void Awake()
    {
        trans = transform;
        rTrans = trans.GetComponent<RectTransform>();
        bg = rTrans.GetComponent<Image>();
        anchorParent = trans.parent.GetComponent<RectTransform>();
        width = rTrans.rect.width;
        height = rTrans.rect.height;
        spaceX = width * 0.3f;
        spaceY = height * 0.25f;
    }

    /// <summary>
    /// Drives the shake animation one step per frame while shakingCard is set. It ends when
    /// startShakeIdx is no longer below cardCount or when the curve runs out.
    /// </summary>
    void Update()
    {
        if (!shakingCard) return;
        if (startShakeIdx < cardCount)
        {
            time++;
            // time is halved with integer division, so the shake spends two frames per curve unit.
            // With five curve keys it stops once time reaches 8.
            if (time / 2 >= Global.instance.CARD_SHAKE_X.length - 1)
            {
                stopShakeCard();
                return;
            }
            posX = Global.instance.CARD_SHAKE_X.Evaluate(time / 2f);
            for (int i = startShakeIdx; i < cardCount; i++)
            {
                cardShake = cardList[i];
                curPos = cardShake.getCurPos();
                // The curve value serves as the target x. The card is moved by the difference from
                // its current x and keeps its y.
                cardShake.movePos(new Vector2(posX - curPos.x, 0));
            }
        }
        else shakingCard = false;
    }

    #region Hidden Card

    /// <summary>
    /// Only with resetPos are the cards flipped to match the new count and laid out again. Without
    /// it the count changes but no card is touched.
    /// </summary>
    public virtual void setHiddenCount(int mCount, bool resetPos, bool turn = false)
    {
        hiddenCount = mCount;
        if (resetPos)
        {
            for (int i = 0; i < cardCount; i++)
            {
                cardList[i].setHidden(i < mCount, turn);
            }
            resetAllCardPos();
        }
    }

    public virtual int getHiddenCount()
    {
        return hiddenCount;
    }



    #endregion

    #region Card

    /// <summary>
    /// An active shake is stopped first, so its cards return to their rest positions before the
    /// list grows. The new card is then placed at the top index.
    /// </summary>
    public virtual void addCard(Card card, System.Action action = null, int delay = 0)
    {
        if (shakingCard) stopShakeCard();
        cardCount++;
        cardList.Add(card);
        setCardPos(cardCount - 1, action, delay);
    }

    /// <summary>
    /// Does nothing here; DealToAnchor overrides it.
    /// </summary>
    public virtual void add3Card(params Card[] cards) { }

    /// <summary>
    /// Decrements cardCount and removes that index, keeping the two in step. Returns null on an
    /// empty pile.
    /// </summary>
    public virtual Card popCard()
    {
        if (cardCount < 1) return null;
        card = cardList[--cardCount];
        cardList.RemoveAt(cardCount);
        return card;
    }

    /// <summary>
    /// With isDelay the delay doubles for each card, so a start of 1 gives 1, 2, 4 and 8 for the
    /// first four cards.
    /// </summary>
    public void resetAllCardPos(System.Action action = null, bool isDelay = false, int delay = 1)
    {
        if (isDelay)
        {
            for (int i = 0; i < cardCount; i++)
            {
                setCardPos(i, action, delay);
                delay += delay;
            }
        }
        else
        {
            for (int i = 0; i < cardCount; i++)
                setCardPos(i, action);
        }
    }

    /// <summary>
    /// Out-of-range indices are ignored, which lets callers pass indices that may be negative on
    /// short piles.
    /// </summary>
    protected virtual void setCardPos(int idx, System.Action action = null, int delay = 0)
    {
        if (idx < 0 || idx >= cardCount) return;
        cardList[idx].setPos(this, getCardPos(idx), idx, action, delay);
    }

    /// <summary>
    /// The base layout puts every card at the anchor origin; subclasses override this to spread the
    /// pile.
    /// </summary>
    protected virtual Vector2 getCardPos(int idx)
    {
        return Vector2.zero;
    }


    public int getCardCount()
    {
        return cardCount;
    }

    public float getWidth()
    {
        return width;
    }

    public float getHeight()
    {
        return height;
    }

    public Transform getTrans()
    {
        return trans;
    }

    public RectTransform getRTrans()
    {
        return rTrans;
    }
    #endregion
    /// <summary>
    /// Hint search: reports whether a card matching data sits in the movable run, leaving the run's
    /// start in startId and the first match in moveId. A wildcard returns true with both set to -1.
    /// An empty pile returns false and changes neither.
    /// </summary>
    public virtual bool isExistShow(Deck.CardData data)
    {
        if (cardList == null || cardCount <= 0) return false;
        startId = -1; moveId = -1;
        if (data.value == -1 && data.suit == Card.ANY) return true;
        // When nothing can be picked up, getCanMovableMinIdx returns cardCount and the loop never
        // runs.
        startId = getCanMovableMinIdx();
        for (int i = startId; i < cardCount; i++)
        {
            if (checkCard(data, cardList[i]))
            {
                moveId = i;
                return true;
            }
        }
        return false;
    }

    public int getStartId()
    {
        return startId;
    }

    public int getMoveId()
    {
        return moveId;
    }

    /// <summary>
    /// A value of -1 matches any rank. The suit code then selects an exact suit, an excluded suit,
    /// a colour by parity, or anything.
    /// </summary>
    public bool checkCard(Deck.CardData data, Card card)
    {
        bool result = false;
        if (data.value == -1 || data.value == card.getValue())//checkValue
            result = true;
        if (!result)
            return false;

        switch (data.suit)//checkSuit
        {
            case Card.ANY:
                result = true;
                break;
            case Card.HEARTS:
            case Card.SPADES:
            case Card.DIAMONDS:
            case Card.CLUBS:
                result = data.suit == card.getSuit();
                break;
            case Card.EXCEPTCLUBS:
            case Card.EXCEPTDIAMONDS:
            case Card.EXCEPTSPADES:
            case Card.EXCEPTHEARTS:
                // The excluded suit is 7 minus the requested code, the same mapping
                // theNextCardData uses for Diff, so that rule excludes the given card's own suit.
                result = 8 - data.suit - 1 != card.getSuit();
                break;
            case Card.RED:
                // Even suit codes count as red here and odd ones as black.
                result = card.getSuit() % 2 == 0;
                break;
            case Card.BLACK:
                result = card.getSuit() % 2 != 0;
                break;
        }
        return result;
    }

    /// <summary>
    /// Completes a drop onto this anchor, and the order of steps matters. The source turns up its
    /// top card before the history step records whether it did. The move's score is computed after
    /// the push. The cards are then added bottom first, so the moved run keeps its order.
    /// </summary>
    public virtual void addMovingCard()
    {
        movingCard = Game.instance.getMovingCard();
        preAnchor = movingCard.getCardAnchor();

        int movingCardCount = movingCard.getCardCount();
        moving_cardList = movingCard.getCardList();

        unhide = preAnchor.unhideTopCard();
        // A waste pile lays its remaining cards out again so the ones under the removed card shift
        // into their slots.
        if (preAnchor.anchorType == AnchorType.DealTo) preAnchor.resetAllCardPos(null, false, 1);

        // The history entry keeps the score applied below: CalScore sees the new entry both times.
        MoveStep step = new MoveStep(Game.instance.getAnchorIdx(preAnchor), Game.instance.getAnchorIdx(this), movingCardCount, false, unhide, false, 0);
        Game.instance.pushHistory(step);
        step.score = Game.instance.CalScore(getAddCardScore() + preAnchor.getPopCardScore());
        for (int i = 0; i < movingCardCount; i++)
        {
            addCard(moving_cardList[i], null);
        }
        // The moving card is cleared only after all its cards have been added here.
        movingCard.clear();
        Game.instance.updateScore(getAddCardScore() + preAnchor.getPopCardScore());
        // A win is checked only after a drop onto a sink; every other drop refreshes the
        // auto-collect dialog instead.
        if (anchorType == AnchorType.SeqSink && Game.instance.isWin())
        {
            Game.instance.gameComplete();
            Game.instance.hideAutoCollectDlg();
        }
        else Game.instance.updateAutoCollectDlg();

    }

    #region RuleUsed

    public void setPickup(Behavior behavior)
    {
        pickupBehavior = behavior;
    }
    public void setDropOff(Behavior behavior)
    {
        dropBehavior = behavior;
    }

    /// <summary>
    /// Sets pickup and drop to the same behaviour. setSuit and setSeq below pair the build and move
    /// rules the same way.
    /// </summary>
    public void setBehavior(Behavior behavior)
    {
        pickupBehavior = behavior;
        dropBehavior = behavior;
    }

    public void setBuildSuit(SuitType type)
    {
        buildSuit = type;
    }

    public void setMoveSuit(SuitType type)
    {
        moveSuit = type;
    }

    public void setSuit(SuitType type)
    {
        buildSuit = type;
        moveSuit = type;
    }

    public void setBuildSeq(SeqType type)
    {
        buildSeq = type;
    }

    public void setMoveSeq(SeqType type)
    {
        moveSeq = type;
    }

    public void setSeq(SeqType type)
    {
        buildSeq = type;
        moveSeq = type;
    }
    public void setStartSeq(StartSeq start)
    {
        startSeq = start;
    }

    /// <summary>
    /// DealFromAnchor reports every card as hidden, so this is 0 there.
    /// </summary>
    public virtual int getVisibleCount()
    {
        return cardCount - hiddenCount;
    }

    #endregion

    #region Mouse

    public bool isDone()
    {
        return done;
    }

    public virtual void setDone(bool beDone)
    {
        done = beDone;
    }

    /// <summary>
    /// Hit test around the top card, or around the origin when the pile is empty. A positive
    /// closeIdx first shifts the point by half a card: even values move it right, odd values left,
    /// values under 3 up and the rest down. For example, 1 moves the point left and up.
    /// </summary>
    public bool isOverCard(float posX, float posY, int closeIdx)
    {
        float w = width * 0.5f;
        float h = height * 0.5f;
        if (closeIdx > 0)
        {
            if (closeIdx % 2 == 0) posX += w;
            else posX -= w;
            if (closeIdx < 3) posY += h;
            else posY -= h;
        }

        curPos = Vector2.zero;
        if (cardCount > 0)
        {
            curPos = cardList[cardCount - 1].getCurPos();
        }
        // The box reaches half a card each way, the size of the card itself.
        return posX > curPos.x - w && posX < curPos.x + w && posY > curPos.y - h && posY < curPos.y + h;
    }

    /// <summary>
    /// This overload's box reaches a full card each way, twice the card's size, so drops register
    /// loosely.
    /// </summary>
    public bool isOverCard(float posX, float posY)
    {
        curPos = Vector2.zero;
        if (cardCount > 0)
        {
            curPos = cardList[cardCount - 1].getCurPos();
        }
        return posX > curPos.x - width && posX < curPos.x + width && posY > curPos.y - height && posY < curPos.y + height;
    }
    #endregion

    /// <summary>
    /// Turns the top card face up only when every card is face down, as after all face-up cards
    /// have been taken. addMovingCard stores the true result in its history step.
    /// </summary>
    public bool unhideTopCard()
    {
        if (cardCount > 0 && hiddenCount > 0 && hiddenCount == cardCount)
        {
            --hiddenCount;
            cardList[hiddenCount].setHidden(false, true);
            Game.instance.updateAutoCollectDlg();
            return true;
        }
        return false;
    }

    public virtual Card getTopCard()
    {
        if (cardCount > 0)
            return cardList[cardCount - 1];
        return null;
    }

    /// <summary>
    /// Returns -1 when the pile is empty or does not hold the card.
    /// </summary>
    public virtual int getCardIdx(Card card)
    {
        if (cardCount < 1) return -1;
        return cardList.IndexOf(card);
    }

    /// <summary>
    /// Describes a card that could follow the given one under the move rules, for hint matching
    /// with checkCard. An empty pile falls back to the start rule. Otherwise rank comes from
    /// moveSeq and suit from moveSuit: Asc on a 5 asks for a 6, while Seq asks for the same rank.
    /// </summary>
    public virtual Deck.CardData theNextCardData(Card card)
    {
        Deck.CardData data = null;
        if (cardCount <= 0)
        {
            switch (startSeq)
            {
                case StartSeq.Ace:
                    data = new Deck.CardData(Card.ACE, Card.ANY);
                    break;
                case StartSeq.King:
                    data = new Deck.CardData(Card.KING, Card.ANY);
                    break;
                case StartSeq.Any:
                    data = new Deck.CardData(-1, Card.ANY);
                    break;
            }
            return data;
        }
        switch (moveSeq)
        {
            case SeqType.Any:
                data = new Deck.CardData(-1, Card.ANY);
                break;
            case SeqType.Asc:
                data = new Deck.CardData(card.getValue() + 1, Card.ANY);
                break;
            case SeqType.Dsc:
                data = new Deck.CardData(card.getValue() - 1, Card.ANY);
                break;
            case SeqType.Seq:
                data = new Deck.CardData(card.getValue(), Card.ANY);
                break;
        }

        switch (moveSuit)
        {
            case SuitType.Any:
                data.suit = Card.ANY;
                break;
            case SuitType.Diff:
                // Stores 7 minus the suit, which checkCard reads as every suit but this one.
                data.suit = 8 - card.getSuit() - 1;
                break;
            case SuitType.RB:
                // RB yields 9 for an odd suit and 10 for an even one. SameColor below yields the
                // opposite, so the two rules always ask for different codes.
                data.suit = 8 + (card.getSuit() % 2 == 1 ? 1 : 2);
                break;
            case SuitType.SameColor:
                data.suit = 8 + card.getSuit() % 2 + 1;
                break;
            case SuitType.SameSuit:
                data.suit = card.getSuit();
                break;
        }

        return data;
    }

    /// <summary>
    /// Finds the lowest index from which the cards up to the top can be picked up together. It
    /// returns cardCount when nothing is movable. Otherwise it walks down from the second card from
    /// the top, extending the run while each card and the one on it meet both moveSeq and moveSuit.
    /// It stops at the first failure or at the face-down cards.
    /// </summary>
    public virtual int getCanMovableMinIdx()
    {
        if (hiddenCount >= cardCount || pickupBehavior == Behavior.PackNone) return cardCount;
        int min = cardCount - 1;
        if (min < 0) min = 0;
        if (cardCount > 1)
        {
            bool result1 = true, result2 = true;
            for (int i = cardCount - 2; i >= hiddenCount; i--)
            {
                result1 = result2 = true;
                switch (moveSeq)
                {
                    case SeqType.Any:
                        result1 = true;
                        break;
                    case SeqType.Asc:
                        result1 = isSeqAsc(i + 1, i);
                        break;
                    case SeqType.Dsc:
                        // For Dsc the lower card must be one rank above the card on it, so 9 under
                        // 8 under 7 passes and the run starts at the 9.
                        result1 = isSeqAsc(i, i + 1);
                        break;
                    case SeqType.Seq:
                        result1 = isSeqAsc(i + 1, i) || isSeqAsc(i, i + 1);
                        break;
                }
                // result2 keeps a failure from either check, because result1 is reused for the
                // suit test.
                if (!result1) result2 = result1;
                switch (moveSuit)
                {
                    case SuitType.Any:
                        result1 = true;
                        break;
                    case SuitType.Diff:
                        result1 = !isSuitSame(i + 1, i);
                        break;
                    case SuitType.RB:
                        result1 = isSuitRB(i + 1, i);
                        break;
                    case SuitType.SameColor:
                        result1 = !isSuitRB(i + 1, i);
                        break;
                    case SuitType.SameSuit:
                        result1 = isSuitSame(i + 1, i);
                        break;
                }
                if (!result1) result2 = result1;
                if (result2)
                {
                    min = i;
                }
                else break;
            }
        }
        return min;
    }

    /// <summary>
    /// PackOne allows only the top card. Otherwise any start at or above the lowest index of the
    /// movable run is accepted.
    /// </summary>
    public virtual bool canMovable(int startIdx)
    {
        if (
            (pickupBehavior == Behavior.PackOne && cardCount - startIdx > 1))
            return false;
        return startIdx >= getCanMovableMinIdx();
    }

    #region limitToPickUpCard
    public bool isSuitSame(int nextCardIdx, int preCardIdx)
    {
        return cardList[nextCardIdx].getSuit() == cardList[preCardIdx].getSuit();
    }

    public bool isSuitDiff(int nextCardIdx, int preCardIdx)
    {
        return cardList[nextCardIdx].getSuit() != cardList[preCardIdx].getSuit();
    }

    public bool isSuitRB(int nextCardIdx, int preCardIdx)
    {
        // Two suit codes differ by an odd amount exactly when their parities differ, which the
        // code treats as different colours.
        return Mathf.Abs(cardList[nextCardIdx].getSuit() - cardList[preCardIdx].getSuit()) % 2 != 0;
    }

    public bool isSeqAsc(int nextCardIdx, int preCardIdx)
    {
        return cardList[nextCardIdx].getValue() == cardList[preCardIdx].getValue() + 1;
    }
    #endregion

    /// <summary>
    /// Copies the cards from startIdx to the top, bottom first. A negative start is clamped to 0,
    /// and a start past the top yields null.
    /// </summary>
    public virtual void getCardStack(int startIdx, out Card[] cardStack)
    {
        if (startIdx >= cardCount)
        {
            cardStack = null;
            return;
        }
        if (startIdx < 0) startIdx = 0;
        cardStack = new Card[cardCount - startIdx];

        int i = startIdx;
        int j = 0;
        while (i < cardCount)
        {
            cardStack[j] = cardList[i];
            ++i;
            ++j;
        }
    }

    /// <summary>
    /// Returns the live list itself, so changes made through it bypass cardCount.
    /// </summary>
    public List<Card> getAllCards()
    {
        return cardList;
    }



    /// <summary>
    /// Tapping a pile hands over to the rules' smart move.
    /// </summary>
    public virtual bool tapCard()
    {
        return Game.instance.getRules().smartMove();
    }

    #region Drag

    /// <summary>
    /// Drop test for the game's moving card. The behaviour limits the count first: PackNone refuses
    /// every drop and PackOne refuses stacks of more than one. The moving card's top card must then
    /// lie over this pile and meet the build rules.
    /// </summary>
    public virtual bool canDropCard()
    {
        movingCard = Game.instance.getMovingCard();
        switch (dropBehavior)
        {
            case Behavior.PackNone:
                return false;
            case Behavior.PackOne:
                if (movingCard.getCardCount() > 1) return false;
                break;
        }

        card = movingCard.getTopCard();
        pos = card.getCurPos();
        // The card's position is local to the moving card's transform, so it goes to world space
        // and back into this anchor's space before the hit test.
        pos = trans.InverseTransformPoint(movingCard.getTrans().TransformPoint(pos));
        if (isOverCard(pos.x, pos.y) && canBuildCard(card))
            return true;
        return false;
    }

    /// <summary>
    /// With buildSeq Any every card is accepted, and buildSuit and startSeq are never consulted. An
    /// empty pile checks only startSeq. Otherwise rank, then suit, is compared with the top card:
    /// Dsc with RB takes a 7 of odd suit on an 8 of even suit.
    /// </summary>
    public virtual bool canBuildCard(Card card)
    {
        if (buildSeq == SeqType.Any)
        {
            return true;
        }
        topCard = null;
        if (cardCount > 0)
        {
            topCard = cardList[cardCount - 1];
        }

        if (topCard == null)
        {
            if (startSeq == StartSeq.King) return card.getValue() == Card.KING;
            else if (startSeq == StartSeq.Ace) return card.getValue() == Card.ACE;
            return true;
        }
        int targetValue = card.getValue();
        int targetSuit = card.getSuit();
        int topValue = topCard.getValue();
        int topSuit = topCard.getSuit();

        switch (buildSeq)
        {
            case SeqType.Asc:
                if (targetValue - topValue != 1) return false;
                break;
            case SeqType.Dsc:
                if (topValue - targetValue != 1) return false;
                break;
            case SeqType.Seq:
                if (Mathf.Abs(topValue - targetValue) != 1) return false;
                break;
        }
        switch (buildSuit)
        {
            case SuitType.Diff:
                if (topSuit == targetSuit) return false;
                break;
            case SuitType.RB:
                if (Mathf.Abs(topSuit - targetSuit) % 2 == 0) return false;
                break;
            case SuitType.SameColor:
                if (Mathf.Abs(topSuit - targetSuit) % 2 != 0) return false;
                break;
            case SuitType.SameSuit:
                if (topSuit != targetSuit) return false;
                break;
        }
        return true;
    }
    #endregion

    #region Exit
    /// <summary>
    /// Hands every card back to its own parent before emptying the list; reset below empties it
    /// without that step. Neither one clears hiddenCount.
    /// </summary>
    public virtual void clearCards()
    {
        for (int i = 0; i < cardCount; i++)
        {

            cardList[i].resetParent();
        }
        cardList.Clear();
        cardCount = 0;
    }

    public virtual void reset()
    {
        cardList.Clear();
        cardCount = 0;
    }

    public void resetAllCardsSibling()
    {
        for (int i = 0; i < cardCount; i++)
        {
            cardList[i].resetSibling();
        }
    }

    #endregion

    public float getSpaceX()
    {
        return spaceX;
    }

    public float getSpaceY()
    {
        return spaceY;
    }

    /// <summary>
    /// Score for a card added here, 0 unless a subclass asks the rules. addMovingCard adds it to
    /// the source's pop score.
    /// </summary>
    public virtual int getAddCardScore()
    {
        return 0;
    }

    public virtual int getPopCardScore()
    {
        return 0;
    }

    public virtual void updateDealsLeft()
    {
    }


    #region CardShake

    /// <summary>
    /// Ignored while a shake is running; otherwise the frame counter restarts for Update.
    /// </summary>
    public void startShakeCard(int startIdx)
    {
        if (shakingCard) return;
        shakingCard = true;
        startShakeIdx = startIdx;
        time = 0;
    }

    /// <summary>
    /// Returns every shaken card to its rest position.
    /// </summary>
    public virtual void stopShakeCard()
    {
        shakingCard = false;
        for (int i = startShakeIdx; i < cardCount; i++)
        {
            cardList[i].resetToInitPos();
        }
    }

    public bool isShakingCard()
    {
        return shakingCard;
    }

    /// <summary>
    /// Sets the flag without resetting time or startShakeIdx, so Update continues from their last
    /// values.
    /// </summary>
    public void SetShakingCard()
    {
        shakingCard = true;
    }
    #endregion
    /// <summary>
    /// The getter recomputes, over every list entry, whether any card is animating. The setter
    /// stores true whatever value is assigned, and the next get overwrites it.
    /// </summary>
    public bool IsMoving
    {
        get
        {
            isMoving = false;
            for (int i = 0; i < cardList.Count; i++)
            {
                isMoving |= cardList[i].IsMoving;
            }
            return isMoving;
        }
        set
        {
            isMoving = true;
        }
    }
}
