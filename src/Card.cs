/*
 * One playing card on a UI canvas. init sets its value and suit sprites and parks it on the deal
 * pile, and setHidden turns it face up, either at once or through the OverTurn flip coroutine.
 * setPos records an anchor and target position, then either snaps the card there or reparents it
 * under the moving-card layer and enables Update to glide it in. Update runs only while the
 * component is enabled. On arrival it disables itself, moves the card back under its anchor and
 * calls OnMoveEndCallBack, which shakes cards on generic anchors and runs the stored callback.
 * reset returns the card to its Awake state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Card : MonoBehaviour
{
	/// <summary>
	/// Values 4 to 10 name groups of suits, while 0 to 3 are single suits.
	/// </summary>
	public const int BLACK = 10;
	public const int RED = 9;
	public const int ANY = 8;
	public const int EXCEPTHEARTS = 7;
	public const int EXCEPTSPADES = 6;
	public const int EXCEPTDIAMONDS = 5;
	public const int EXCEPTCLUBS = 4;
	
	/// <summary>
	/// Odd suits (SPADES, CLUBS) are black and even ones red; init and changeFaceImg pick the value
	/// colour with suit % 2.
	/// </summary>
	public const int CLUBS = 3;
	public const int DIAMONDS = 2;
	public const int SPADES = 1;
	public const int HEARTS = 0;
	
	public const int ACE = 1;
	public const int JACK = 11;
	public const int QUEEN = 12;
	public const int KING = 13;
	
	public Image bigSuitImg;
	public Image smallSuitImg;
	public Text valueText;
	public Image valueImage;
	public float moveSpeed = 20f;
	public float boundRate = 0.2f;
	
	private bool hidden = true;
	private float slowSpeed;
	
	private int value;
	private int suit;
	
	private Transform face;
	private Image bgImg;
	private Transform trans;
	private RectTransform rectTrans;
	private Action moveEndCallback;
	
	public enum CardState
	{
		Idle,
		Moving,
		Turning
	}
	
	private CardState curstate;
	
	private int delayTime;
	private Graphic[] graphics;
	
	private Vector3 prePos = Vector3.zero;
	private CardAnchor anchor;
	
	private Vector2 initPos;
	private Vector2 curPos;
	private int setPosTimes;
	private Vector2 pos;
	private bool isBound;
	private int cardIdx = -1;
	void Awake ()
	{
		trans = transform;
		rectTrans = GetComponent<RectTransform> ();
		face = trans.GetChild (0);				
		// Collected before the face is deactivated, so face graphics that are active in the prefab
		// are included in every fade.
		graphics = trans.GetComponentsInChildren<Graphic>();
		face.gameObject.SetActive (false);
		bgImg = GetComponent<Image> ();
		bgImg.sprite = Game.instance.cardBackSprite;
		// A quarter of the base speed; resetMoveSpeed and reset restore slowSpeed * 4, so 20
		// becomes 5 and then 20 again.
		slowSpeed = moveSpeed / 4;
		hidden = true;
		curstate = CardState.Idle;
		enabled = false;
	}

	void Update ()
	{
		pos = trans.localPosition;
		
		// Compares squared lengths: the card keeps stepping while the remaining distance exceeds
		// one frame's step. With moveSpeed 20 and deltaTime 0.02 the step is 0.4, so a remaining
		// 0.3 counts as arrival.
		if((curPos-pos).sqrMagnitude>((curPos-pos).normalized*Time.deltaTime*moveSpeed).sqrMagnitude)
		{
			trans.localPosition = pos+(curPos-pos).normalized*Time.deltaTime*moveSpeed;
		}
		else
		{
			enabled = false;
            SetState(CardState.Idle);
			// While gliding, curPos is in the moving layer's space. initPos stays in anchor space,
			// so after reparenting it gives the card's resting place.
			if (anchor != null && trans.parent != anchor.getTrans()) 
            {
                setParent(anchor.getTrans());
                trans.localPosition = initPos;
                curPos = initPos;
            }
			OnMoveEndCallBack();
		}
	}

	void OnMoveEndCallBack()
	{
		// The shake is queued only for cards placed on Generic anchors. The callback is cleared
		// after it runs, so it fires once per move.
		if (isBound) 
        {
			Bound();
			isBound = false;
		}
        if (moveEndCallback == null)
            return;
		moveEndCallback();
        moveEndCallback = null;
	}

	public void init (int mValue, int mSuit)
	{
		value = mValue;
		suit = mSuit;
		
		// Names the object suit_value, for example 1_12 for a queen of spades.
		trans.name = string.Concat (suit, "_", value);
		switch (mSuit) 
        {
        case CLUBS:
                bigSuitImg.sprite = Game.instance.clubSprite;
                smallSuitImg.sprite = Game.instance.clubSprite;
                break;
        case DIAMONDS:
                bigSuitImg.sprite = Game.instance.diamondSprite;
                smallSuitImg.sprite = Game.instance.diamondSprite;
                break;
        case SPADES:
                bigSuitImg.sprite = Game.instance.spadeSprite;
                smallSuitImg.sprite = Game.instance.spadeSprite;
                break;
        case HEARTS:
                bigSuitImg.sprite = Game.instance.heartSprite;
                smallSuitImg.sprite = Game.instance.heartSprite;
                break;
		}
		
		valueImage.color = (mSuit % 2 == 1) ? Game.instance.black : Game.instance.red;
		// Values 1 to 13 map to nums indices 0 to 12, so the value must not be below 1.
		valueImage.sprite = Global.instance.nums[mValue-1];
		
		trans.SetParent (Game.instance.dealPosTrans);
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;
	}

	public void setHidden (bool mHidden, bool turn = false)
	{
		// Asking for the current state does nothing, so a flip already running is not restarted.
		if (hidden == mHidden) return;
		hidden = mHidden;
		if (mHidden) {
            StopCoroutine ("OverTurn");
			trans.localRotation = Quaternion.identity;
			face.gameObject.SetActive (false);
			bgImg.sprite = Game.instance.cardBackSprite;
		} else {
			if(turn)
				StartCoroutine ("OverTurn");
			else{
				// A y rotation of 180 is the face-up pose that OverTurn also ends in.
				trans.localRotation = Quaternion.Euler (0, 180, 0);
				face.gameObject.SetActive (true);
				bgImg.sprite = Game.instance.cardFaceSprite;
			}
		}
        
	}

	/// <summary>
	/// Turns 720 degrees per second, so each 90 degree half takes about an eighth of a second.
	/// </summary>
	IEnumerator OverTurn ()
	{
		while (trans.localEulerAngles.y <= 90f) {
			trans.Rotate (0, 720 * Time.deltaTime, 0);
			yield return null;
		}
		
		// The sprite swap happens once the card is edge-on, so neither the swap nor the mirrored
		// face shows.
		face.gameObject.SetActive (true);
		bgImg.sprite = Game.instance.cardFaceSprite;
		
		while (trans.localEulerAngles.y <= 180f) {
			trans.Rotate (0, 720 * Time.deltaTime, 0);
			yield return null;
		}
		// Clamps the overshoot from the last frame to exactly 180.
		trans.localRotation = Quaternion.Euler (0, 180, 0);
	}

	public void Bound ()
	{
		// Shakes the scale by up to boundRate on each axis for 0.2 seconds through the Go tween
		// library.
		Go.to (trans, 0.2f, new GoTweenConfig ().shake (Vector3.one * boundRate, GoShakeType.Scale, 1, false));
	}

	public void setPos (Vector2 pos, Action action, int delay = 0)
	{
        // Reuses the anchor and cardIdx stored by the last full setPos call.
        setPos(anchor, pos, cardIdx, action, delay);
	}

	public void setPos (CardAnchor cAnchor, Vector2 pos, int idx, Action action = null, int delay = 0)
	{
        cardIdx = idx;
        anchor = cAnchor;
        initPos = pos;
        curPos = pos;
        // Only cards placed on the columns shake when they land.
        if (cAnchor.anchorType == CardAnchor.AnchorType.Generic)
        {
            isBound = true;
        }
        else
        {
            isBound = false;
        }

        if (Game.cardTweenMove)
        {
            // Drawn as the last child of the moving layer so it renders above other cards during
            // the glide.
            setParent(Game.instance.movingCard.getTrans());
            trans.SetAsLastSibling();
            // pos is converted from anchor space to world space and then into the moving layer's
            // space, so Update can steer in its current parent's coordinates.
            curPos = Game.instance.movingCard.getTrans().InverseTransformPoint(cAnchor.getTrans().TransformPoint(pos));
            delayTime = delay;
            setMoveEndCallback(action);
            SetState(CardState.Moving);
            enabled = true;
        }
        else
        {
            delayTime = 0;
            setParent(cAnchor.getTrans());
            trans.localPosition = pos;
            // Without tweening, the callback runs at once instead of on arrival.
            if (action == null)
                return;
            action();
            moveEndCallback = null;
        }
	}

	public void setMoveEndCallback (Action callback)
	{
		moveEndCallback = callback;
	}

	public void setPos (Vector2 pos)
	{
        // Stops any glide and sets the position in the current parent's space.
        SetState(CardState.Idle);
		enabled = false;
		trans.localPosition = pos;
		initPos = pos;
		curPos = pos;
	}

	public void resetPos ()
	{
		// Records the world position so that the next getPosition call returns the deal anchor's
		// position once.
		prePos = trans.position;
		trans.localPosition = initPos;
		curPos = initPos;
	}

	public void movePos (Vector2 deltaPos)
	{
		// For example, initPos (0,-30) and delta (5,10) give (5,-20). initPos is kept, so resetPos
		// can return the card.
		curPos = initPos + deltaPos;
		trans.localPosition = curPos;
	}

	public void setAnchor(CardAnchor cAnchor){
        anchor = cAnchor;
	}

	public Vector2 getCurPos ()
	{
		return curPos;
	}

	public bool getHidden ()
	{
		return hidden;
	}

	public void setSlowMoveSpeed ()
	{
		moveSpeed = slowSpeed;
	}

	public void resetMoveSpeed ()
	{
		moveSpeed = slowSpeed * 4;
	}

	public CardAnchor getAnchor ()
	{
        return anchor;
	}

	public void changeBackImg (Sprite sprite)
	{
		// Only a face-down card shows its back sprite, so face-up cards keep their face.
		if (hidden) {
			bgImg.sprite = sprite;
		}
	}

	public void changeFaceImg (Sprite faceSprite, Sprite club, Sprite diamond, Sprite spade, Sprite heart, Color black, Color red)
	{
		// Suit sprites are set even when the card is hidden, because they sit on the inactive
		// face.
		if (!hidden) {
			bgImg.sprite = faceSprite;
		}
        switch (suit)
        {
            case CLUBS: bigSuitImg.sprite = club; smallSuitImg.sprite = club; break;
            case DIAMONDS: bigSuitImg.sprite = diamond; smallSuitImg.sprite = diamond; break;
            case SPADES: bigSuitImg.sprite = spade; smallSuitImg.sprite = spade; break;
            case HEARTS: bigSuitImg.sprite = heart; smallSuitImg.sprite = heart; break;
        }
		
		valueImage.color = (suit % 2 == 1) ? black : red;
		
	}

	public void setParent (Transform parent)
	{
		trans.SetParent (parent);
		// SetParent keeps world scale by default, so the local scale is reset to one.
		trans.localScale = Vector3.one;
		if (anchor != null && parent !=null && parent == anchor.getTrans ()) {
            Game.instance.resetAnchorSibling(anchor);
		}
	}

	public Transform getTrans ()
	{
		return trans;
	}

	public Vector3 getPosition ()
	{
		// One-shot: after resetPos the first call returns the deal anchor's position and clears
		// prePos. Later calls return the card's own world position.
		if (prePos == Vector3.zero)
			return trans.position;
		prePos = Vector3.zero;
		return Game.instance.getRules ().getDealToAnchor().transform.position;
	}
	public RectTransform getRectTrans(){
		return rectTrans;
	}
	public int getValue ()
	{
		return this.value;
	}

	public int getSuit ()
	{
		return suit;
	}

	public void resetParent ()
	{
		trans.SetParent (Game.instance.cardsParent);
		trans.localPosition = Vector3.zero;
		reset ();
	}

	public void reset ()
	{
		bgImg.sprite = Game.instance.cardBackSprite;
		face.gameObject.SetActive (false);
		trans.SetParent (Game.instance.dealPosTrans);
		// Puts the card back on the deal pile in the Awake state; the anchor is dropped so no
		// later move reparents it, and a running flip or glide is stopped.
		StopCoroutine ("OverTurn");
		enabled = false;
		trans.localPosition = curPos = initPos = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		curstate = CardState.Idle;
		moveEndCallback = null;
		moveSpeed = slowSpeed * 4;
		hidden = true;
        anchor = null;
	}

    public void setCardIdx(int idx)
    {
        cardIdx = idx;
    }

    public void resetSibling()
    {
        // Acts only while the card is a direct child of its anchor.
        if (anchor != null && trans.parent == anchor.getTrans() && trans.GetSiblingIndex() != cardIdx -1)
            trans.SetSiblingIndex(cardIdx + anchor.extraSiblingIdx);
    }

	public void resetActive (bool show)
	{
		gameObject.SetActive (show);
	}

	public void FadeOut (bool now)
	{
		// now sets alpha directly. Otherwise a 0.6 second cross-fade runs that ignores the time
		// scale.
		if (now) {
            for (int i = 0; i < graphics.Length; i++)
            {
                graphics[i].canvasRenderer.SetAlpha(0);
            }
			return;
		}
		for (int i = 0; i < graphics.Length; i++)
        {
            graphics[i].CrossFadeAlpha(0, 0.6f, true);
        }
	}

    public void SetAlpha(float a)
    {
        for (int i = 0; i < graphics.Length; i++)
        {
            graphics[i].canvasRenderer.SetAlpha(a);
        }
    }

	public void FadeIn (bool now)
	{
		if (now) {
            for (int i = 0; i < graphics.Length; i++)
            {
                graphics[i].canvasRenderer.SetAlpha(1f);
            }
			return;
		}
		for (int i = 0; i < graphics.Length; i++)
            graphics[i].CrossFadeAlpha(1f, 0.6f, true);
	}

	public bool IsMoving {
		get{
			return curstate == CardState.Moving;
		}
	}

	public void setAcceptRaycast (bool accept)
	{
		// Only the background image takes raycasts, so this alone decides whether the card can be
		// hit.
		bgImg.raycastTarget = accept;
	}

	public Vector2 getInitPos ()
	{
		return initPos;
	}

	public void resetToInitPos ()
	{
		// Does nothing unless an anchor with a transform is set; otherwise it snaps the card to
		// initPos and ends any glide.
		if (anchor != null && anchor.getTrans () != null) {
			setParent (anchor.getTrans ());
			setPos (initPos);
		}
	}

	public void SetState (CardState state)
	{
		curstate = state;
	}
}
