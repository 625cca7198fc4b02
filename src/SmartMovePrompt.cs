using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hint. It asks the rules for the possible moves and shows the next one with preview cards
/// that glide from the source anchor to the target anchor, cycling through the moves on repeated
/// hints. With no move it points at the stock (a face-down preview card going from the stock to
/// the waste, or back for a recycle) while drawing can still bring a card that fits somewhere.
/// With no move left it sends ShowNoValidDlg when the no-valid-move notice is on.
/// The notes count the deal-pile taps since the last real move; once they make a whole pass
/// through the stock and the board still has no move, the dialog is sent as well.
/// </summary>
public class SmartMovePrompt : MonoBehaviour
{
    const float moveTime = 0.5f;
    const float holdTime = 0.3f;

    // The current hint, kept until the next hint or until the prompt is taken away.
    public bool pointingStock;
    public PromptInfo curPrompt;
    public CardAnchor promptFrom;
    public CardAnchor promptTo;
    public int promptCardIdx = -1;

    // Whether the preview of the hint is running.
    public bool showing
    {
        get { return shownCount > 0; }
    }

    // The next of the possible moves to show.
    int promptIdx;

    // Deal-pile taps since the last real move; and, when they began on a stock grouped otherwise
    // than a pass groups it, the taps that first run it out and turn it back.
    int note;
    int regroupTaps;

    // Preview cards, children of this object, drawn above the table: 13 (the longest run that can
    // move) made from Game.instance.cardPrefab on first use.
    Card[] previewCards;
    List<PromptInfo> infos = new List<PromptInfo>();
    Vector3[] fromPos;
    Vector3[] toPos;
    // The preview cards on show; none while no preview runs.
    int shownCount;
    float elapsed;
    bool holdsState;
    // Time left before the notes are judged; none while nothing is waiting.
    float noteWait;

    void Update()
    {
        if (noteWait > 0)
        {
            noteWait -= Time.deltaTime;
            if (noteWait <= 0)
            {
                checkNotes();
            }
        }

        // The preview runs in unscaled time, so a dialog that stops the game clock cannot hold it.
        if (!showing) return;
        elapsed += Time.unscaledDeltaTime;
        float t = Mathf.Clamp01(elapsed / moveTime);
        for (int i = 0; i < shownCount; i++)
        {
            previewCards[i].getTrans().position = Vector3.Lerp(fromPos[i], toPos[i], t);
        }
        if (elapsed >= moveTime + holdTime)
        {
            hidePreview();
        }
    }

    /// <summary>
    /// The Hint button: the next move, else the stock, else the no-valid-move dialog.
    /// </summary>
    public void showSmartMovePrompt()
    {
        showPrompt(true);
    }

    /// <summary>
    /// The idle hint: the same as the Hint button without the dialog.
    /// </summary>
    public void showAutoPrompt()
    {
        showPrompt(false);
    }

    public void stopAutoPrompt()
    {
        hidePreview();
        clearRecord();
    }

    /// <summary>
    /// Takes the hint away and starts the cycle of moves from the first one again.
    /// </summary>
    public void ResetMovePrompt()
    {
        hidePreview();
        clearRecord();
        promptIdx = 0;
    }

    /// <summary>
    /// A tap on the deal pile. Counting starts afresh with the first step of a game.
    /// </summary>
    public void AddNote()
    {
        List<MoveStep> history = Game.instance.getMoveHistory();
        if (history == null || history.Count <= 1) note = 0;
        if (note == 0)
        {
            // In three-card draw a waste that is not made of whole deals (a card was taken from
            // it) leaves the rest of the stock grouped otherwise than a pass does.
            Rules rules = Game.instance.getRules();
            int n = LocalDB.solitaireDeal3 ? 3 : 1;
            int stock = rules.getDealFromAnchor().getCardCount();
            regroupTaps = stock > 0 && rules.getDealToAnchor().getCardCount() % n != 0 ? (stock + n - 1) / n + 1 : 0;
        }
        note++;
    }

    public void ResetNote()
    {
        note = 0;
    }

    public void ReduceNote()
    {
        if (note > 0) note--;
    }

    /// <summary>
    /// After a successful move the notes are judged once the cards have settled.
    /// </summary>
    public void SetCanNote()
    {
        noteWait = 0.3f;
    }

    public void changeCardBack(Sprite sprite)
    {
        if (previewCards == null) return;
        for (int i = 0; i < previewCards.Length; i++)
        {
            previewCards[i].changeBackImg(sprite);
        }
    }

    public void changeCardFace(Sprite face, Sprite club, Sprite diamond, Sprite spade, Sprite heart, Color black, Color red)
    {
        if (previewCards == null) return;
        for (int i = 0; i < previewCards.Length; i++)
        {
            previewCards[i].changeFaceImg(face, club, diamond, spade, heart, black, red);
        }
    }

    void showPrompt(bool withDialog)
    {
        hidePreview();
        clearRecord();
        Rules rules = Game.instance.getRules();
        if (rules == null || rules.isWin()) return;

        rules.checkPrompt(ref infos);
        int promptCount = infos.Count;
        if (promptCount > 0)
        {
            showMove(infos[promptIdx % promptCount], withDialog);
            promptIdx = (promptIdx + 1) % promptCount;
            return;
        }

        // A whole pass through the stock since the last real move also counts as no move left.
        bool drawable = canDrawPlayable();
        if (drawable && note < passTaps())
        {
            showStock(withDialog);
        }
        else if (withDialog && LocalDB.getNoValidNotice() > 0)
        {
            MsgFacade.sendMsg(MsgDefine.MsgID.ShowNoValidDlg);
        }
        else if (drawable)
        {
            showStock(withDialog);
        }
    }

    void showMove(PromptInfo info, bool holdState)
    {
        curPrompt = info;
        promptFrom = info.fromAnchor;
        promptTo = info.toAnchor;

        // The waste only ever gives its top card; elsewhere the first hinted card is looked up
        // among the movable cards of its column.
        Card first = info.findList[0];
        promptCardIdx = promptFrom.getCardCount() - 1;
        if (promptFrom.anchorType != CardAnchor.AnchorType.DealTo
            && promptFrom.isExistShow(new Deck.CardData(first.getValue(), first.getSuit())))
        {
            promptCardIdx = promptFrom.getMoveId();
        }

        makePreview();
        shownCount = Mathf.Min(info.findList.Length, previewCards.Length);
        Card top = promptTo.getTopCard();
        for (int i = 0; i < shownCount; i++)
        {
            Card c = info.findList[i];
            fromPos[i] = c.getTrans().position;
            toPos[i] = targetPos(promptTo, top, i);
            showPreviewCard(i, c.getValue(), c.getSuit(), false);
        }
        startPreview(holdState);
    }

    void showStock(bool holdState)
    {
        Rules rules = Game.instance.getRules();
        pointingStock = true;
        promptFrom = rules.getDealFromAnchor();
        promptTo = rules.getDealToAnchor();
        if (promptFrom.getCardCount() == 0)
        {
            promptFrom = rules.getDealToAnchor();
            promptTo = rules.getDealFromAnchor();
        }

        makePreview();
        shownCount = 1;
        fromPos[0] = promptFrom.getTrans().position;
        toPos[0] = promptTo.getTrans().position;
        showPreviewCard(0, 1, 0, true);
        startPreview(holdState);
    }

    /// <summary>
    /// True when a card that can still come up from the stock, or from the waste while it can be
    /// turned back, is the card that some foundation or column takes next.
    /// </summary>
    bool canDrawPlayable()
    {
        Rules rules = Game.instance.getRules();
        CardAnchor stock = rules.getDealFromAnchor();
        CardAnchor waste = rules.getDealToAnchor();
        bool wasteComesBack = rules.getDealsLeft() != 0;
        CardAnchor[] anchors = rules.cardAnchors;
        for (int i = 2; i < anchors.Length && i < Rules.SolitaireRules.ANCHOR_COUNT; i++)
        {
            Deck.CardData data = anchors[i].theNextCardData(anchors[i].getTopCard());
            if (data == null) continue;
            if (stock.isExistShow(data) || (wasteComesBack && waste.isExistShow(data)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Taps that take every stock and waste card through the waste once, plus the turn back, after
    /// the taps that regroup the stock.
    /// </summary>
    int passTaps()
    {
        Rules rules = Game.instance.getRules();
        int n = LocalDB.solitaireDeal3 ? 3 : 1;
        int total = rules.getDealFromAnchor().getCardCount() + rules.getDealToAnchor().getCardCount();
        return (total + n - 1) / n + 1 + regroupTaps;
    }

    void checkNotes()
    {
        Rules rules = Game.instance.getRules();
        if (note <= 0 || rules == null || rules.isWin()) return;
        if (Game.instance.getCurState() != Game.GameState.None) return;
        if (note < passTaps()) return;

        rules.checkPrompt(ref infos);
        if (infos.Count > 0) return;
        // A new whole pass is needed before the next reminder.
        note = 0;
        if (LocalDB.getNoValidNotice() > 0)
        {
            MsgFacade.sendMsg(MsgDefine.MsgID.ShowNoValidDlg);
        }
    }

    Vector3 targetPos(CardAnchor to, Card top, int i)
    {
        Vector2 local = Vector2.zero;
        if (top != null) local = top.getInitPos();
        if (to.anchorType == CardAnchor.AnchorType.Generic)
        {
            local.y -= to.getSpaceY() * (i + (top != null ? 1 : 0));
        }
        return to.getTrans().TransformPoint(local);
    }

    void makePreview()
    {
        if (previewCards != null) return;
        previewCards = new Card[13];
        fromPos = new Vector3[previewCards.Length];
        toPos = new Vector3[previewCards.Length];
        for (int i = 0; i < previewCards.Length; i++)
        {
            previewCards[i] = Game.instance.getCard();
            previewCards[i].setParent(transform);
            previewCards[i].setAcceptRaycast(false);
            previewCards[i].gameObject.SetActive(false);
        }
    }

    void showPreviewCard(int i, int value, int suit, bool back)
    {
        Card c = previewCards[i];
        c.gameObject.SetActive(true);
        c.init(value, suit);
        c.gameObject.name = "HintCard" + i;
        c.setHidden(back);
        c.getTrans().SetAsLastSibling();
        c.getTrans().position = fromPos[i];
    }

    void startPreview(bool holdState)
    {
        elapsed = 0;
        // The Hint button holds input in MovePrompt until the preview is over; the idle hint
        // leaves the player free.
        if (holdState && Game.instance.getCurState() == Game.GameState.None)
        {
            Game.instance.changeState(Game.GameState.MovePrompt);
            holdsState = true;
        }
    }

    void hidePreview()
    {
        for (int i = 0; i < shownCount; i++)
        {
            previewCards[i].gameObject.SetActive(false);
        }
        shownCount = 0;
        if (holdsState && Game.instance.getCurState() == Game.GameState.MovePrompt)
        {
            Game.instance.changeState(Game.GameState.None);
        }
        holdsState = false;
    }

    void clearRecord()
    {
        pointingStock = false;
        curPrompt = null;
        promptFrom = null;
        promptTo = null;
        promptCardIdx = -1;
    }
}
