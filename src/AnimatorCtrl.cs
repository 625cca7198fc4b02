/*
 * Drives one card animation through a fixed lifecycle. Create gathers the cards, builds an
 * animator and enters Start; OnStart lays the cards out, and SetCardsPos hands each card to the
 * parent anchor with AddCount as its callback. Once AddCount has run once per card, Start becomes
 * Running and a coroutine calls the animator every frame until it requests End. OnEnd sends the
 * cards home with the same callback, and the final count moves End to Finish, which runs the
 * finish callback and clears the state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatorCtrl : MonoBehaviour
{
    public enum State
    {
        None = 0,
        Start = 1,
        Running = 2,
        End = 3,
        Finish = 4
    }

    public enum Type
    {
        Circle = 0,
        FourCircle = 1,
        ArchimedeanSpiralAnimator = 2,
        None = 3,
    }

    private static AnimatorCtrl _instance;
    [HideInInspector]
    public AnimatorCtrl.State curState;
    [HideInInspector]
    public BaseAnimator curAnimator;
    [HideInInspector]
    public Card[] cards;
    [HideInInspector]
    public CardAnchor parent;
    [HideInInspector]
    public int length;
    private int count;

    [HideInInspector]
    public int[] suits;
    private System.Action onFinish;

    /// <summary>
    /// Looks up an existing component in the scene first, and creates a new object carrying one
    /// only if none is found.
    /// </summary>
    public static AnimatorCtrl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AnimatorCtrl>();
                if (_instance == null)
                {
                    GameObject singleton = new GameObject("AnimatorCtrl");
                    _instance = singleton.AddComponent<AnimatorCtrl>();
                }
            }
            return _instance;
        }
    }

    public void Create(AnimatorCtrl.Type type, CardAnchor anchor, CardAnchor[] anchors, System.Action finish, params object[] args)
    {
        parent = anchor;
        // Reads four piles, from anchors 2 through 5.
        InitCards(anchors, 2, 4);
        onFinish = finish;
        switch(type)
        {
            case AnimatorCtrl.Type.Circle:
                // args must match the type: a sub-type enum, an int count and a centre (a Vector2,
                // or a Vector2 array for FourCircle), while the spiral takes only the count.
                // Type.None builds no animator here.
                curAnimator = new CircleAnimator((CircleAnimator.Type)args[0], (int)args[1], (Vector2)args[2]);
                break;
            case AnimatorCtrl.Type.FourCircle:
                curAnimator = new FourCircleAnimator((FourCircleAnimator.Type)args[0], (int)args[1], (Vector2[])args[2]);
                break;
            case AnimatorCtrl.Type.ArchimedeanSpiralAnimator:
                curAnimator = new ArchimedeanSpiralAnimator((int)args[0]);
                break;
        }
        SetState(AnimatorCtrl.State.Start);
    }

    /// <summary>
    /// Cards are placed by suit, not by anchor order. A card of suit 1 at pile position 4 lands at
    /// index 17, and suits[1] records its anchor index so OnEnd can return it. Each anchor needs at
    /// least one card, because its first card decides the suit.
    /// </summary>
    public void InitCards(CardAnchor[] anchors, int start, int num)
    {
        suits = new int[num];
        cards = new Card[num * 13];
        for (int i = 0; i < num; ++i)
        {
            CardAnchor anchor = anchors[i + start];
            List<Card> cardlist = anchor.getAllCards();
            int suit = cardlist[0].getSuit();
            suits[suit] = i + start;
            for (int j= 0; j < cardlist.Count; ++j)
            {
                cards[suit * 13 + j] = cardlist[j];
            }
        }
    }

    public void SetCardsPos()
    {
        if (curAnimator == null)
        {
            curState = State.None;
            return;
        }
        length = cards.Length;
        count = 0;
        for (int i = 0; i < length; ++i)
        {
                
            parent.addCard(cards[i], AddCount, 0);
            cards[i].transform.localEulerAngles = curAnimator.transInfoLists[i].localeuler;
        }
    }

    public TransInfo GetTransInfo(int id)
    {
        return curAnimator.transInfoLists[id];
    }

    public void AddCount()
    {
        count++;
        // The counter resets after each full round, so the same callback serves both the
        // Start-to-Running and the End-to-Finish transition.
        if (count >= length)
        {
            if (curState == State.Start)
            {
                SetState(AnimatorCtrl.State.Running);
            }
            if (curState == State.End)
            {
                SetState(State.Finish);
            }
            count = 0;
        }
    }

    public void SetState(AnimatorCtrl.State newState)
    {
        if (curAnimator == null)
        {
            curState = State.None;
            return;
        }

        // Re-entering the current state is ignored, so each state's action runs once per change.
        if (curState == newState) return;

        curState = newState;
        switch (curState)
        {
            case AnimatorCtrl.State.Start:
                curAnimator.OnStart(this);
                break;
            case AnimatorCtrl.State.Running:
                Animator();
                break;
            case AnimatorCtrl.State.End:
                curAnimator.OnEnd(this);
                break;
            case AnimatorCtrl.State.Finish:
                Finish();
                break;
        }
    }

    private void Finish()
    {
        if (curAnimator == null)
        {
            curState = State.None;
            return; 
        }
        // The callback runs before the fields are cleared, while cards and parent are still set.
        if (onFinish != null) onFinish();
        curAnimator = null;
        curState = AnimatorCtrl.State.None;
        parent.reset();
        cards = null;
        length = 0;
        onFinish = null;
    }

    private void Animator()
    {
        if (curAnimator == null) 
        {
            curState = State.None;
            return;
        }
        StartCoroutine(OnAnimator());
    }

    private IEnumerator OnAnimator()
    {
        // The loop stops on the first check after the state leaves Running, so an animator that
        // calls SetState(End) ends its own updates.
        while (curState == AnimatorCtrl.State.Running)
        {
            curAnimator.OnAnimator(this);
            yield return null;
        }
    }
}
