/*
 * Runs one solitaire table. It loads the card back, card face, suit sprites, colours and theme
 * chosen in local storage, then turns pointer events into grab, drag and tap moves on the card
 * anchors. It keeps the move history that undo reverses, and it tracks time, move count and score.
 * curState gates input: pointer-down and button clicks act only in None, while undo, dealing,
 * auto-collect and winning set other states so that input waits. The board is saved to local
 * storage as JSON per anchor together with the history, and loadSave rebuilds the rules from it.
 * Dialogs open through handleMsg, which records the last message so that Escape can close that
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using XUtils;
using LitJson;

/// <summary>
/// Awake registers this object as a message mediator and stores it in the static instance, so other
/// code reaches the live table through Game.instance.
/// </summary>
public class Game : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, MsgMediator
{
    /// <summary>
    /// Holds one anchor in a save. cardValues[k] and cardSuits[k] describe the k-th card in
    /// getAllCards order, and saveGame writes anchorCardCount equal to their length.
    /// </summary>
    public class AnchorData
    {
        public List<int> cardValues = new List<int>();
        public List<int> cardSuits = new List<int>();
        public int anchorCardCount;
        public int anchorHiddenCount;
    }
    /// <summary>
    /// StartGame picks VegasMode whenever the Vegas rule is on. Otherwise it picks Winning when the
    /// all-winning flag is set, and Random when it is not. With None, saveGame deletes the save
    /// instead of writing one.
    /// </summary>
    public enum GameMode
    {
        Random,
        VegasMode,
        Winning,
        Daily,
        None
    }

    /// <summary>
    /// Only None lets OnPointerDown grab a card and lets onClick handle buttons. Every other state
    /// blocks those inputs until changeState(None) runs again.
    /// </summary>
    public enum GameState
    {
        None,
        DealCard,
        GrabCard,
        DragCard,
        CardAutoMove,
        AutoCollect,
        MovePrompt,
        Win
    }

    /// <summary>
    /// These are scratch fields shared by the pointer handlers and saveGame instead of locals. i
    /// and j are saveGame's loop counters, and the values matter only within a single call.
    /// </summary>
    CardAnchor eventAnchor;
    Card topCard;
    AnchorData[] dataArr;
    AnchorData data;
    CardAnchor anchor;
    CardAnchor preAnchor;
    List<Card> cardList;
    Card card;
    int cardCount;
    int i;
    int j;
    List<int> cardValues;
    List<int> cardSuits;
    string jsonDataStr;

    public Canvas canvas;

    public Image bgTheme;
    public DailogDlg autoCollectDlg;
    public Text timerText;
    public Text scoreText;
    public Text moveStepText;
    public BottomPanel bottomPanel;

    public AllCleared allDlg;

    public WinDlg winDlg;
    public GameOptionDlg gameOptionDlg;
    public SettingDlg settingDlg;
    public HelpDlg helpDlg;
    public StatisticsDlg statisticsDlg;
    public HighScoreDlg highScoreDlg;
    public NewRecordDlg newRecordDlg;
    public DailyDlg dailyDlg;
    public TrophyRoomDlg trophyroom;
    public DailyQuitDlg dailyQuitDlg;
    public DailyOptionDlg dailyOptionDlg;
    public DailyVictoryDlg dailyVictoryDlg;
    public RankListDlg rankListDlg;
    public NoValidMoveDlg noValidDlg;
    public InputNameDlg inputNameDlg;
    public GetNewCardDlg getNewCardDlg;
    public QuitDlg quitDlg;
    public EvaluateDlg evaluateDlg;

    public Rules.RuleType ruleType;
    public Card cardPrefab;

    public MoveCard movingCard;

    public Transform dealPosTrans;
    public SmartMovePrompt smartPrompt;

    public Transform solitairePanel;
    /// <summary>
    /// For Solitaire this array becomes cardAnchors. Index 0 is the anchor whose deals-left display
    /// is refreshed, and saveGame leaves out the last entry.
    /// </summary>
    public CardAnchor[] solitaireCardAnchors;

    public CardAnchor animatorAnchor;

    [HideInInspector]
    public Sprite cardBackSprite;
    [HideInInspector]
    public Sprite cardFaceSprite;

    [HideInInspector]
    public Sprite clubSprite, diamondSprite, spadeSprite, heartSprite;

    [HideInInspector]
    public Sprite themeSprite;

    [HideInInspector]
    public Color black, red;

    /// <summary>
    /// The Hint button scans indices 0 to 51 for IsMoving, so this array needs at least 52 cards.
    /// </summary>
    public Card[] cards;
    public Card[] movingCards;

    public Transform cardsParent;
    public Sprite[] cardBackSprites;
    public Sprite[] cardFaceSprites;

    public Sprite[] clubSprites, diamondSprites, spadeSprites, heartSprites;

    public Sprite[] themeSprites;
    public Color[] blackColors;
    public Color[] redColors;
    public static Game instance;
    GameMode mode = GameMode.None;

    public static bool cardTweenMove = false;

    public Rules rules;
    /// <summary>
    /// Holds one MoveStep per recorded move. undo pops from the end, CalScore compares the last two
    /// entries, and saveGame stores the whole list as JSON.
    /// </summary>
    List<MoveStep> moveHistory = new List<MoveStep>();
    /// <summary>
    /// undo uses this as a buffer for the cards it pops, and clears it once they are back on the
    /// source anchor.
    /// </summary>
    List<Card> undoStorage = new List<Card>();

    Transform trans;

    GameState curState = GameState.None;

    Vector2 startMovePos;
    Vector2 mouseDownPos;

    Vector2 movedPos; // moved Distance ,dragPosition - mouseDownPosition
    Vector2 movingPos; // dragPosition current position to the anchor;


    Camera uiCam;
    CardAnchor[] cardAnchors;

    bool timerStarted;
    float gameTime;
    int moveCount;
    int gameScore;
    /// <summary>
    /// Holds the local high-score table with its best score first. init loads it, and
    /// checkNewRecord shifts it and writes it back entry by entry.
    /// </summary>
    int[] rankScore = new int[Global.RANK_COUNT];
    string[] rankTime = new string[Global.RANK_COUNT];

    /// <summary>
    /// checkNewRecord sets this value. Global.RANK_COUNT means the score did not enter the table,
    /// and that is the condition IsNewRecord tests.
    /// </summary>
    int rankIdx;

    /// <summary>
    /// Becomes true once the daily ranking data for the won day is available, either straight away
    /// from cache or through the load callback. Escape also sets it.
    /// </summary>
    bool victoryLoaded;
    Coroutine reduceScoreTimer;
    Coroutine autoPromptTimer;

    /// <summary>
    /// Holds the last message routed through handleMsg. Update reads it on Escape to choose which
    /// dialog to close.
    /// </summary>
    MsgDefine.MsgID curMsgId = MsgDefine.MsgID.None;

    bool anyCardMoving = true;
    bool win;
    int touchcount = 0;
    MsgDefine.MsgID msgId;
    /// <summary>
    /// grabCard sets this when a press lands on a face-up card that cannot be moved. The next press
    /// is then accepted even while the anchor reports IsMoving, and the top card's position is
    /// reset.
    /// </summary>
    bool isfromAnchor;

    GameObject eventObj;
    DailyOfMonthData dailyData;

    bool isPause;
    float pauseTime;
    bool showAd;

    /// <summary>
    /// Every sprite and colour array is indexed by the ids stored in LocalDB, so each array must be
    /// longer than its stored id. Only the Solitaire rule type assigns cardAnchors; the other rule
    /// types leave it unset.
    /// </summary>
    void Awake() {
        instance = this;
        trans = transform;
        uiCam = trans.root.GetComponent<Canvas>().worldCamera;

        cardBackSprite = cardBackSprites[LocalDB.getCardBackId()];
        cardFaceSprite = cardFaceSprites[LocalDB.getCardFaceId()];

        clubSprite = clubSprites[LocalDB.getCardFaceId()];
        diamondSprite = diamondSprites[LocalDB.getCardFaceId()];
        spadeSprite = spadeSprites[LocalDB.getCardFaceId()];
        heartSprite = heartSprites[LocalDB.getCardFaceId()];

        black = blackColors[LocalDB.getCardFaceId()];
        red = redColors[LocalDB.getCardFaceId()];

        themeSprite = themeSprites[LocalDB.getThemeId()];
        bgTheme.sprite = themeSprite;

        switch (ruleType) {
            case (Rules.RuleType.Solitaire):
                cardAnchors = solitaireCardAnchors;
                break;
            case (Rules.RuleType.Spider):
                break;
            case (Rules.RuleType.FreeCell):
                break;
        }
        MsgFacade.registorMediator(this);

        NetManager.Init();
    }

    /// <summary>
    /// Because it is static, the flag outlives this component. The first deal in the process skips
    /// the ad, and every later deal or restart shows one.
    /// </summary>
    static bool firstStart = true;
    /// <summary>
    /// On a new day it opens the daily dialog and returns without loading or dealing a game;
    /// onClick accepts the "Daily" button here because curState starts as None. Otherwise it asks
    /// for a name if none was ever stored, then calls StartGame.
    /// </summary>
    void Start() {
        init();
        RiseSdk.Instance.ShowBanner(4);
        if (DailyPush.isANewDay()) {
            onClick(new GameObject("Daily"));
            return;
        }
        if (!PlayerPrefs.HasKey("UpdateName")) {
            MsgFacade.sendMsg(MsgDefine.MsgID.ShowInputNameDlg);
        }

        StartGame();
    }

    /// <summary>
    /// When loadSave succeeds, the saved board resumes with the clock stopped until the next card
    /// press. When it fails, a new game is dealt. For example, all-winning on with Vegas off gives
    /// Winning, while Vegas on gives VegasMode whatever the all-winning flag says.
    /// </summary>
    public void StartGame() {

        DelayInvoke.delayDo(() => {
            AudioPlayer.instance.playMusic(Global.GameMusic.create_role.ToString());
        }, 1);

        if (loadSave()) {
            timerStarted = false;

            updateUI();
            restartCheckAutoPromptTimer();
            DelayInvoke.delayDo(()=> {
                CardAnchor.cardScoreIdx = 0;
            }, 1f);
        } else {
            startNewGame(LocalDB.allwinning && !LocalDB.solitaireRuleVegas ? GameMode.Winning : (LocalDB.solitaireRuleVegas ? GameMode.VegasMode : GameMode.Random));
        }
    }

    /// <summary>
    /// Escape closes the dialog named by the last handled message. With None, or with an ID that
    /// has no case here (such as ShowGameOptionDlg or ShowQuitDlg), it saves the game and exits
    /// through the SDK.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // curMsgId is cleared before the switch. A second Escape with no new dialog message in
            // between therefore falls to the default branch and exits.
            msgId = this.curMsgId;
            this.curMsgId = MsgDefine.MsgID.None;
            switch (msgId) {
                case (MsgDefine.MsgID.ShowHelpDlg):
                    helpDlg.hide();
                    break;
                case (MsgDefine.MsgID.ShowHighScoreDlg):
                    highScoreDlg.hide();
                    break;
                case (MsgDefine.MsgID.ShowNewRecordDlg):
                    newRecordDlg.onClose();
                    break;
                case (MsgDefine.MsgID.ShowSettingDlg):
                    settingDlg.hide();
                    break;
                case (MsgDefine.MsgID.ShowStatisticsDlg):
                    statisticsDlg.hide();
                    break;
                case (MsgDefine.MsgID.ShowWinDlg):
                    winDlg.onClose();
                    break;
                case (MsgDefine.MsgID.ShowDailyDlg):
                    dailyDlg.OnClose();
                    break;
                case (MsgDefine.MsgID.ShowTrophyRoomDlg):
                    trophyroom.hide();
                    break;
                case (MsgDefine.MsgID.ShowDailyQuitDlg):
                    dailyQuitDlg.hide();
                    break;
                case (MsgDefine.MsgID.ShowDailyOptionDlg):
                    dailyOptionDlg.hide();
                    break;
                case (MsgDefine.MsgID.ShowDailyWinDlg):
                    dailyVictoryDlg.OnClose();
                    break;
                case (MsgDefine.MsgID.ShowNoValidDlg):
                    noValidDlg.hide();
                    break;
                case (MsgDefine.MsgID.ShowRankListDlg):
                    rankListDlg.hide();
                    break;
                case (MsgDefine.MsgID.ShowGetNewCardDlg):
                    getNewCardDlg.hide();
                    break;
                case (MsgDefine.MsgID.ShowEvaluateDlg):
                    evaluateDlg.hide();
                    break;
                case (MsgDefine.MsgID.LoadingRanking):
                    dailyDlg.LoadingClose();
                    break;
                // Escaping the victory loading screen counts the load as finished and cancels the
                // pending ranking request.
                case (MsgDefine.MsgID.LoadingVictory):
                    victoryLoaded = true;
                    NetManager.CancleLoadRankingData();
                    break;
                default:
                    {
                        saveGame();
                        RiseSdk.Instance.CloseBanner();
                        RiseSdk.Instance.OnExit();
                    } break;
            }
        }

        // The clock advances every frame, but only while timerStarted is true.
        updateTimer();
    }
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            pauseTime = Time.realtimeSinceStartup;
        }
        else {
            // Returning after more than 10 seconds in the background shows an ad. showAd stays set
            // until the next return, so the pause that the ad itself causes does not start another
            // one.
            if (!showAd && pauseTime + 10 < Time.realtimeSinceStartup) {
                showAd = true;
                RiseSdk.Instance.ShowAd("passlevel");
                return;
            }else {
                showAd = false;
                // On this path the stamp is dropped. The next check then compares against the time
                // recorded at the next pause.
                pauseTime = 0;
            }
        }
    }
    /// <summary>
    /// CARD DATA PREPARE
    /// </summary>
    public void TestAnimationInit() {
        // Fills cardAnchors[2] to cardAnchors[5], each with a full Ace-to-King run of one suit
        // index (0 to 3). That makes 52 new cards instantiated from cardPrefab, added with no move
        // step.
        for (int i = 0; i < 4; i++) {
            CardAnchor curCardAnchor = cardAnchors[i + 2];
            for (int value = Card.ACE; value <= Card.KING; value++) {
                Card newCard = getCard();
                newCard.init(value, i);
                curCardAnchor.addCard(newCard, null, 0);
            }
        }
    }

    /// <summary>
    /// A press grabs only when the table is idle, so presses during dealing, undo or auto-moves are
    /// ignored.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) {
        if (curState == GameState.None) {
            grabCard(eventData);
        }
    }

    /// <summary>
    /// A release ends in one of three ways. A tap goes to the target anchor's tapCard. A real drag
    /// is offered to each other anchor in array order, and the first one whose canDropCard is true
    /// takes it. Any cards still held after that are released back to where they came from.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData) {
        if (eventData.pointerEnter != null) {
            // A drag counts as a tap when the pointer moved less than 10 units from where the drag
            // began, because the squared distance must be under 100. An offset of (6, 8) gives
            // exactly 100, so it counts as a real drag.
            if ((curState == GameState.None)
                || (curState == GameState.GrabCard)
                || ((curState == GameState.DragCard) && ((movingPos - startMovePos).sqrMagnitude < 100))) {
                    eventObj = eventData.pointerEnter;
                    card = eventObj.GetComponent<Card>();
                    anchor = null;
                    if (card != null) {
                        anchor = card.getAnchor();
                    } else
                        anchor = eventObj.GetComponent<CardAnchor>();

                    // When the pointer is over neither a card nor an anchor, the tap goes to the
                    // anchor the held cards came from.
                    if (anchor == null) {
                        anchor = movingCard.getCardAnchor();
                    }

                    if (anchor != null) {
                    startGameTimer();
                        movingCard.hideEffect();

                        smartPrompt.ResetMovePrompt();

                        // A short drag has already lifted the cards, so they are unpacked back
                        // into place before the tap is processed.
                        if (curState == GameState.DragCard) {
                            movingCard.unPack();
                        }

                    // A successful tap on the deal anchor adds a prompt note, and a successful tap
                    // anywhere else resets the notes. A failed tap shakes the held cards and plays
                    // the error sound.
                    if (anchor.tapCard()) {
                        if ((anchor.anchorType == CardAnchor.AnchorType.DealFrom)) {
                            smartPrompt.AddNote();
                        }
                        else
                        {
                            smartPrompt.ResetNote();
                        }
                        
                        smartPrompt.SetCanNote();

                    AudioPlayer.instance.playSound(Global.GameSound.flingcard1.ToString());

                    changeState(GameState.None);
                    return;
                }
                else {
                    movingCard.shakeCard();
                    AudioPlayer.instance.playSound(Global.GameSound.error.ToString());
                    changeState(GameState.None);
                    return;
                }
                    }
            } else if (curState == GameState.DragCard) {
                // Without a source anchor nothing is dropped, and the release code below returns
                // the held cards.
                preAnchor = movingCard.getCardAnchor();
                if (preAnchor != null) {
                    int cardAnchorsNum = cardAnchors.Length;
                    CardAnchor curAnchor = null;
                    movingCard.hideEffect();

                    for (int i = 0; i < cardAnchorsNum; i++) {
                        curAnchor = cardAnchors[i];
                        if (curAnchor != preAnchor) {
                            // canDropCard takes no pointer position here, and the source anchor is
                            // skipped so the cards cannot be dropped back onto it.
                            if (curAnchor.canDropCard()) {
                                changeState(GameState.None);
                                AudioPlayer.instance.playSound(Global.GameSound.flingcard1.ToString());
                                curAnchor.addMovingCard();
                                
                                smartPrompt.ResetNote();
                                smartPrompt.SetCanNote();
                                return;
                            }
                        }
                    }
                }
            }
        }

        if (movingCard.getCardCount() > 0) { // 没有落点
            movingCard.release();
            changeState(GameState.None);
        }
    }

    /// <summary>
    /// A drag takes effect only after grabCard has moved the state to GrabCard, so dragging from
    /// empty space or a hidden card does nothing.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData) {
        if (curState == GameState.GrabCard) {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(movingCard.getRTrans(), eventData.position, uiCam, out startMovePos);
            movingCard.begainMove();
            changeState(GameState.DragCard);
        }
    }

    /// <summary>
    /// The held cards follow the pointer by the offset from the press point that grabCard recorded.
    /// </summary>
    public void OnDrag(PointerEventData eventData) {
        if (curState == GameState.DragCard) {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(movingCard.getRTrans(), eventData.position, uiCam, out movingPos);
            movedPos = movingPos - mouseDownPos;
            movingCard.movePos(movedPos);
        }
    }

    /// <summary>
    /// Cards are lifted only from a face-up index, meaning at or above the hidden count, and only
    /// when nothing is already held. For example, on an anchor with 5 cards and 3 hidden, pressing
    /// index 2 does nothing. Pressing index 4 (the top card) lifts that one card. Pressing index 3
    /// lifts the cards from 3 up only when canMovable(3) is true; otherwise it sets isfromAnchor.
    /// </summary>
    void grabCard(PointerEventData eventData) {
        if (eventData.pointerEnter != null)
            if (curState == GameState.None) {
                eventObj = eventData.pointerEnter;
                card = eventObj.GetComponent<Card>();
                if (card != null) {
                    // Any press on a card starts the clock and restarts the auto-prompt countdown,
                    // even when no card ends up lifted.
                    startGameTimer();
                    eventAnchor = card.getAnchor();
                    if (eventAnchor != null) {
                        if (isfromAnchor || !eventAnchor.IsMoving)
                            if (movingCard.getCardCount() <= 0) {
                                int cardIdx = eventAnchor.getCardIdx(card);
                                if (cardIdx >= eventAnchor.getHiddenCount()) {
                                    RectTransformUtility.ScreenPointToLocalPointInRectangle(eventAnchor.getRTrans(), eventData.position, uiCam, out mouseDownPos);
                                    
                                    topCard = eventAnchor.getTopCard();
                                    if (topCard == card) {
                                        if (isfromAnchor) {
                                            topCard.resetPos();
                                        }
                                        changeState(GameState.GrabCard);
                                        movingCard.setAnchor(eventAnchor);
                                        movingCard.addCard(card);
                                        movingCard.setEffectPos();
                                        isfromAnchor = false;
                                    } else if (eventAnchor.canMovable(cardIdx)) {
                                        changeState(GameState.GrabCard);
                                        movingCard.initFromAnchor(eventAnchor, cardIdx);
                                        movingCard.setEffectPos();
                                        isfromAnchor = false;
                                    }
                                    else {
                                        isfromAnchor = true;
                                    }
                                }
                        }
                    }
                }
            }
    }

    /// <summary>
    /// Copies the stored high-score table and its timestamps into memory for checkNewRecord and the
    /// getters.
    /// </summary>
    void init() {
        for (int i = 0; i < Global.RANK_COUNT; i++) {
            rankScore[i] = LocalDB.getRankScore(i);
            rankTime[i] = LocalDB.getRankTime(i);
        }
    }

    /// <summary>
    /// Buttons are routed by their GameObject name. Every button is ignored unless the table is
    /// idle.
    /// </summary>
    public void onClick(GameObject btnObj) {
        if (curState != GameState.None)
            return;
        switch (btnObj.name) {
            case ("Hint"): {
                    AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
                    anyCardMoving = false;
                    // A hint is shown only when none of the 52 cards is moving. It also restarts
                    // the idle countdown so that the automatic prompt does not follow at once.
                    for (int i = 0; i < 52; i++) {

                        anyCardMoving = anyCardMoving || cards[i].IsMoving;

                    }

                    if (!anyCardMoving) {
                        restartCheckAutoPromptTimer();
                        smartPrompt.showSmartMovePrompt();
                    }

                } break;

            case ("Undo"):
            {
                undo();
                stopCheckAutoPromptTimer();
                // The auto-collect check waits 0.06 s so that it sees the board after undo's card
                // moves.
                DelayInvoke.delayDo(()=> {
                    updateAutoCollectDlg();
                },0.06f);
            } break;

            case ("AutoCollect"):
                AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
                if (rules.canAutoCollect()) {
                    // The state stays AutoCollect after this method returns; nothing here sets it
                    // back to None.
                    changeState(GameState.AutoCollect);
                    hideAutoCollectDlg();
                    stopCheckAutoPromptTimer();
                    rules.autoCollect();
                } else {
                    hideAutoCollectDlg();
                }
                break;

            case ("Game"):
                AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
                // A daily game opens the daily options, and any other game opens the general
                // options with the body true.
                if (mode == GameMode.Daily) {
                    MsgFacade.sendMsg(MsgDefine.MsgID.ShowDailyOptionDlg);
                } else {
                    MsgFacade.sendMsg(MsgDefine.MsgID.ShowGameOptionDlg, true);
                }
                break;

            case ("Setting"):
                AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
                MsgFacade.sendMsg(MsgDefine.MsgID.ShowSettingDlg);
                break;

            case ("Daily"):
                AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
                MsgFacade.sendMsg(MsgDefine.MsgID.ShowDailyDlg,2);
                break;

            case ("ShowBottom"):
                bottomPanel.updateState();
                break;
        }

    }

    public Rules getRules() {
        return rules;
    }

    public MoveCard getMovingCard() {
        return movingCard;
    }

    public List<MoveStep> getMoveHistory() {
        return moveHistory;
    }

    /// <summary>
    /// This is a plain setter with no transition checks, so callers decide when input resumes.
    /// </summary>
    public void changeState(GameState newState) {
        curState = newState;
    }

    public GameState getCurState() {
        return curState;
    }

    // 所有牌重置, reset, but not create a new game
    public void clearAnchors() {
        // Anchors are cleared from the last index down to 0. The history and undo buffer are
        // emptied as well, but the score and clock are left alone.
        moveHistory.Clear();
        undoStorage.Clear();

        for (int i = cardAnchors.Length - 1; i >= 0; i--) {
            cardAnchors[i].clearCards();
        }
    }

    /// <summary>
    /// Reverses the last MoveStep. It pops moveCount cards from the target anchor into undoStorage,
    /// top card first, then adds them back to the source anchor. For example, if A, B, C were moved
    /// with C on top, the pops give [C, B, A]. A normal step re-adds them from the end of the list
    /// (A, B, C). An inverted step re-adds them in pop order (C, B, A).
    /// </summary>
    public void undo() {
        movingCard.release();
        smartPrompt.ResetMovePrompt();

        if (moveHistory.Count > 0) {
            AudioPlayer.instance.playSound(Global.GameSound.undo.ToString());
            smartPrompt.ReduceNote();

            // CardAutoMove blocks input while the cards travel. The delayed reset below returns
            // the state to None after 0.006 s per card.
            changeState(GameState.CardAutoMove);
            // 倒序取出上步移动所有的牌，取出倒数第一张牌，可以是一到多张
            MoveStep moveStep = moveHistory[moveHistory.Count - 1];
            moveHistory.RemoveAt(moveHistory.Count - 1);

            CardAnchor fromAnchor = cardAnchors[moveStep.fromAnchorIdx];
            CardAnchor toAnchor = cardAnchors[moveStep.toAnchorIdx];

            for (int i = 0; i < moveStep.moveCount; i++) {
                undoStorage.Add(toAnchor.popCard());
            }

            if (Global.intToBool(moveStep.invert)) {
                for (int i = 0; i < moveStep.moveCount; i++) {
                    Card c = undoStorage[i];
                    fromAnchor.addCard(c);
                }
            } else {
                for (int i = moveStep.moveCount - 1; i >= 0; i--) {
                    Card c = undoStorage[i];
                    fromAnchor.addCard(c);
                }
            }

            if (Global.intToBool(moveStep.unhide)) { //重新隐藏
                fromAnchor.setHiddenCount(fromAnchor.getHiddenCount() + 1, true);
            }

            // A step that used up a deal gives that deal back and refreshes the deals-left display
            // on anchor 0.
            if (Global.intToBool(moveStep.addDeal)) {
                rules.addDealCount();
                cardAnchors[0].updateDealsLeft();
            }

            undoStorage.Clear();

            // The step's stored score is subtracted directly, without CalScore. Outside Vegas the
            // total is then clamped at 0, while a Vegas total can stay negative.
            reduceScore(moveStep.score);
            if ((moveHistory != null) && (moveHistory.Count <= 0)) {
                bottomPanel.unableUndo();
            }

            DelayInvoke.delayDo(() => {
                changeState(GameState.None);
            },0.006f*moveStep.moveCount);

            updateMoveCount(-1);
        }
    }

    /// <summary>
    /// Each recorded move adds one to the move count and enables the undo button.
    /// </summary>
    public void pushHistory(MoveStep step) {
        moveHistory.Add(step);
        updateMoveCount(1);
        bottomPanel.enableUndo();
    }

    /// <summary>
    /// Searches the anchors from last to first and returns -1 when the anchor is not in
    /// cardAnchors.
    /// </summary>
    public int getAnchorIdx(CardAnchor anchor) {
        for (int i = cardAnchors.Length - 1; i >= 0; i--) {
            if (anchor == cardAnchors[i]) {
                return i;
            }

        }
        return -1;
    }

    /// <summary>
    /// The order matters here. The mode is set and stored, DealCard blocks input, the table is
    /// cleared, and new rules are created. resetUI reads rules.isVegasMode, so it must come after
    /// createRules. An ad follows one second later except on the very first deal, and cardScoreIdx
    /// is reset after 5 s.
    /// </summary>
    public void startNewGame(GameMode mode,string id="") {
        Time.timeScale = 1f;
        win = false;

        setGameMode(mode);
        LocalDB.updateGameMode((int)mode);
        changeState(GameState.DealCard);
        moveHistory.Clear();
        undoStorage.Clear();

        clearAnchors();

        hideAutoCollectDlg();

        smartPrompt.ResetMovePrompt();

        restartCheckAutoPromptTimer();

        bottomPanel.unableUndo();

        // The rule type is forced to Solitaire whatever value was set in the Inspector.
        ruleType = Rules.RuleType.Solitaire;
        rules = Rules.createRules(ruleType, null, mode, id);

        resetUI();
        cardAnchors[0].updateDealsLeft();
        LocalDB.updatePlayCount(1, LocalDB.solitaireDeal3);
        AudioPlayer.instance.playSound(Global.GameSound.shuffle1.ToString());
        DelayInvoke.delayDo(()=> {
            if (firstStart) {
                firstStart = false;
            }else {
                showAd = true;
                RiseSdk.Instance.ShowAd("passlevel");
            }
            AudioPlayer.instance.playSound(Global.GameSound.newdeal.ToString());
        }, 1);
        DelayInvoke.delayDo(()=> {
            CardAnchor.cardScoreIdx = 0;
        },5f);
    }

    /// <summary>
    /// Redeals the current game: each anchor is reset and the rules are restarted instead of
    /// recreated, so the mode and the deal stay the same. The rest follows startNewGame, including
    /// the ad and the delayed cardScoreIdx reset.
    /// </summary>
    public void restartGame() {
        Time.timeScale = 1f;
        win = false;
        changeState(GameState.DealCard);
        moveHistory.Clear();
        undoStorage.Clear();
        movingCard.clear();
        hideAutoCollectDlg();

        bottomPanel.unableUndo();

        //all reset
        for (int i = cardAnchors.Length - 1; i >= 0; i--) {
            cardAnchors[i].reset();
        }

        rules.resetart();

        resetUI();
        cardAnchors[0].updateDealsLeft();
        LocalDB.updatePlayCount(1, LocalDB.solitaireDeal3);
        AudioPlayer.instance.playSound(Global.GameSound.shuffle1.ToString());
        DelayInvoke.delayDo(() =>
        {
            if (firstStart)
            {
                firstStart = false;
            }
            else
            {
                showAd = true;
                RiseSdk.Instance.ShowAd("passlevel");
            }
            AudioPlayer.instance.playSound(Global.GameSound.newdeal.ToString());
        }, 1);
        DelayInvoke.delayDo(() =>
        {
            CardAnchor.cardScoreIdx = 0;
        }, 5f);
    }

    /// <summary>
    /// A won game or a game with no mode deletes the save instead. Otherwise every anchor except
    /// the last is written as value and suit lists plus a hidden count, along with the history,
    /// moves, score and time. Time is stored in milliseconds and truncated, so 83.4567 s is saved
    /// as 83456.
    /// </summary>
    public void saveGame() {
        if (win || mode == GameMode.None) {
            LocalDB.deleteAnchorData(ruleType);
            return;
        }

        Time.timeScale = 1f;

        int anchorCount = cardAnchors.Length;

        // With N anchors, N-1 records are written, and loadSave requires that count to equal
        // ANCHOR_COUNT.
        dataArr = new AnchorData[anchorCount - 1];
        for (i = 0; i < anchorCount - 1; i++) {
            data = new AnchorData();
            dataArr[i] = data;
            anchor = cardAnchors[i];
            cardCount = anchor.getCardCount();

            data.anchorCardCount = cardCount;
            data.anchorHiddenCount = anchor.getHiddenCount();

            cardList = anchor.getAllCards();

            cardValues = data.cardValues;
            cardSuits = data.cardSuits;

            for (j = 0; j < cardCount; j++) {
                card = cardList[j];
                cardValues.Add(card.getValue());
                cardSuits.Add(card.getSuit());
            }
        }
        
        jsonDataStr = JsonMapper.ToJson(dataArr);

        rules.saveGameStartData();
        LocalDB.updateLastGameType(ruleType);
        LocalDB.updateAnchorData(jsonDataStr, ruleType);
        LocalDB.updateRuleExtraData(rules.getExtraData(), ruleType);
        LocalDB.updateRuleGameMode((int)mode);
        LocalDB.updateLastRuleVegas(rules.isVegasMode());

        LocalDB.updateMoveHistoryData(JsonMapper.ToJson(moveHistory), ruleType);
        LocalDB.updateMoveCount(moveCount, ruleType);
        LocalDB.updateGameScore(gameScore, ruleType);
        LocalDB.updateGameTime((int)(gameTime*1000), ruleType);

        LocalDB.save();
    }

    /// <summary>
    /// Returns false, so that StartGame deals a new game, when the last game type differs, when no
    /// anchor JSON is stored, or when a Solitaire save does not hold exactly ANCHOR_COUNT records.
    /// Otherwise it rebuilds the rules from the records and restores the mode, the Vegas flag, the
    /// history and the counters.
    /// </summary>
    bool loadSave() {
        Time.timeScale = 1f;
        if (LocalDB.lastGameType != ruleType) {
            return false;
        }
        string jsonStr = LocalDB.getAnchorData(ruleType);
        if ((jsonStr == null) || (jsonStr.Length < 1)) {
            return false;
        }

        AnchorData[] dataArr = JsonMapper.ToObject<AnchorData[]>(jsonStr);
        int anchorLenth = dataArr.Length;

        if ((ruleType == Rules.RuleType.Solitaire) && (anchorLenth != Rules.SolitaireRules.ANCHOR_COUNT)) {
            return false;
        }

        ruleType = Rules.RuleType.Solitaire;
        setGameMode((GameMode)LocalDB.getRuleGameMode());
        rules = Rules.createRules(ruleType, dataArr, mode);

        rules.setVegasMode(LocalDB.getLastRuleVegas());
        cardAnchors[0].updateDealsLeft();

        jsonStr = LocalDB.getMoveHistoryData(ruleType);
        // The null check below allows for a stored history that deserialises to null.
        moveHistory = JsonMapper.ToObject<List<MoveStep>>(jsonStr);

        moveCount = LocalDB.getMoveCount(ruleType);
        gameScore = LocalDB.getGameScore(ruleType);
        gameTime = LocalDB.getGameTime(ruleType) / 1000.0f;

        if ((moveHistory != null) && (moveHistory.Count > 0)) {
            bottomPanel.enableUndo();
        }

        return true;
    }

    public bool isWin() {
        return rules.isWin();
    }

    /// <summary>
    /// Each call makes a new instance of the card prefab.
    /// </summary>
    public Card getCard() {
        return Instantiate<Card>(Game.instance.cardPrefab);
    }

    /// <summary>
    /// Shows the dialog when auto-collect is possible. When rules exist but cannot auto-collect,
    /// the dialog is left as it is, so the AutoCollect button hides it itself.
    /// </summary>
    public void updateAutoCollectDlg() {
        if (rules != null) {
            if (rules.canAutoCollect()) {
                autoCollectDlg.show(null, null);
            }
        } else {
            hideAutoCollectDlg();
        }
    }

    public void hideAutoCollectDlg() {
        autoCollectDlg.hide(false, null);
    }

    /// <summary>
    /// Win handling clears the history before the time bonus, so CalScore sees fewer than two steps
    /// and cannot cancel that bonus. After the bonus come the records, deleting the save, stopping
    /// the clock, the daily updates and a random finishing animation.
    /// </summary>
    public void gameComplete() {
        win = true;
        updateMoveCount(0);

        moveHistory.Clear();
        undoStorage.Clear();

        changeState(GameState.Win);

        updateScore(rules.getTimeScore((int)gameTime));

        stopCheckAutoPromptTimer();
        stopReduceScoreTimer();

        checkNewRecord();

        LocalDB.deleteAnchorData(ruleType);

        timerStarted = false;

        if (mode == GameMode.Daily) {
            int day = LocalDB.getInDailyDay();
            dailyData = Global.dailydata[LocalDB.getCurDailyData()];

            int idx = 0;
            // Builds the ranking index from the day of year of the daily month and the chosen day,
            // using a fixed offset for one year and subtracting Global.begainDay for all others.
            // For example, day of year 40 with begainDay 10 gives index 31.
            if (dailyData.year == 2017)
                idx = 153 + new DateTime(dailyData.year, dailyData.month, LocalDB.getInDailyDay()).DayOfYear;
            else
                idx = new DateTime(dailyData.year, dailyData.month, LocalDB.getInDailyDay()).DayOfYear - Global.begainDay + 1;
            // A crown is set only on the first win of a day: 2 when the played date is today, 1
            // otherwise. Wins counted under 7 give cup 0, 7 to 13 give cup 1, 14 to 27 give cup 2,
            // and 28 or more give cup 3, so count 14 gives cup 2.
            if (dailyData.crowns[day - 1] == 0) {
                if (new DateTime(dailyData.year, dailyData.month, day) == DateTime.Today) {
                    dailyData.crowns[day - 1] = 2;
                    bottomPanel.showRedPoint(false);
                }
                else
                    dailyData.crowns[day - 1] = 1;
                dailyData.count++;
                if (dailyData.count < 7)
                    dailyData.cup = 0;
                else if (dailyData.count < 14)
                    dailyData.cup = 1;
                else if (dailyData.count < 28)
                    dailyData.cup = 2;
                else dailyData.cup = 3;
                LocalDB.updateDailyTotalCount(1);
                // The first win of a day also submits the score to the first-game board for that
                // index. Every daily win submits the score, the moves and the whole seconds
                // played.
                IvyCloud.Instance.SubmitScore(Global.RANK_DATA_FIRSTGAME_NAME + idx, gameScore);
                NetManager.ResetIndex(idx);
            }
            NetManager.Submit(idx,gameScore, moveCount, (long)gameTime);
            

            Global.SaveDailyOfMonthData();
            MsgFacade.sendMsg(MsgDefine.MsgID.LoadingVictory);
        }

        LocalDB.updateGameMode((int)GameMode.Random);

        // Random.Range with int bounds excludes the upper bound, so this picks animation type 0, 1
        // or 2.
        CreateAnimation((AnimatorCtrl.Type)UnityEngine.Random.Range(0, 3));
    }
    /// <summary>
    /// Finishes like gameComplete but with the caller's animation and variant. It adds no time
    /// bonus, sets no win flag, deletes no save and does no daily handling.
    /// </summary>
    public void Complete(int animType, int variant) {
        moveHistory.Clear();
        undoStorage.Clear();

        changeState(GameState.Win);

        stopCheckAutoPromptTimer();
        stopReduceScoreTimer();

        checkNewRecord();
        Time.timeScale = 1f;
        CreateAnimation((AnimatorCtrl.Type)animType, variant);
    }

    /// <summary>
    /// This is the callback handed to every finishing animation; it stops the harp sound and opens
    /// the all-cleared dialog.
    /// </summary>
    public void OnCompleteEnd() {
        AudioPlayer.instance.stopSound(Global.GameSound.harp_flourish_1.ToString());
        allDlg.show();
    }
    public bool IsNewRecord() {
        return rankIdx < Global.RANK_COUNT;
    }

    /// <summary>
    /// Each animation is given 52 cards. Circle takes a random variant from 0 to 2 and FourCircle
    /// one from 0 to 1.
    /// </summary>
    void CreateAnimation(AnimatorCtrl.Type type) {
        switch (type) {
            case AnimatorCtrl.Type.Circle:
                AnimatorCtrl.Instance.Create(AnimatorCtrl.Type.Circle, animatorAnchor, solitaireCardAnchors, (OnCompleteEnd), (CircleAnimator.Type)UnityEngine.Random.Range(0, 3), 52, A._instance.center);
                break;
            case AnimatorCtrl.Type.FourCircle:
                AnimatorCtrl.Instance.Create(AnimatorCtrl.Type.FourCircle, animatorAnchor, solitaireCardAnchors, (OnCompleteEnd), (FourCircleAnimator.Type)UnityEngine.Random.Range(0, 2), 52, A._instance.centers);
                break;
            case AnimatorCtrl.Type.ArchimedeanSpiralAnimator:
                AnimatorCtrl.Instance.Create(AnimatorCtrl.Type.ArchimedeanSpiralAnimator, animatorAnchor, solitaireCardAnchors, (OnCompleteEnd), 52);
                break;
        }
    }
    void CreateAnimation(AnimatorCtrl.Type type, int variant) {
        switch (type) {
            case AnimatorCtrl.Type.Circle:
                AnimatorCtrl.Instance.Create(AnimatorCtrl.Type.Circle, animatorAnchor, solitaireCardAnchors, (OnCompleteEnd), (CircleAnimator.Type)variant, 52, A._instance.center);
                break;
            case AnimatorCtrl.Type.FourCircle:
                AnimatorCtrl.Instance.Create(AnimatorCtrl.Type.FourCircle, animatorAnchor, solitaireCardAnchors, (OnCompleteEnd), (FourCircleAnimator.Type)variant, 52, A._instance.centers);
                break;
            case AnimatorCtrl.Type.ArchimedeanSpiralAnimator:
                AnimatorCtrl.Instance.Create(AnimatorCtrl.Type.ArchimedeanSpiralAnimator, animatorAnchor, solitaireCardAnchors, (OnCompleteEnd), 52);
                break;
        }
    }

    /// <summary>
    /// The index comes straight from the caller, and the CardAnchor overload finds it through
    /// getAnchorIdx.
    /// </summary>
    public void resetAnchorSibling(int anchorIdx) {
        cardAnchors[anchorIdx].resetAllCardsSibling();
    }
    public void resetAnchorSibling(CardAnchor anchor) {
        resetAnchorSibling(getAnchorIdx(anchor));
    }


    /// <summary>
    /// A Vegas game starts at -52, shown as "$-52", and any other game starts at 0. The clock is
    /// stopped at 00:00 until the next card press starts it.
    /// </summary>
    public void resetUI() {
        timerStarted = false;
        stopReduceScoreTimer();
        timerText.text = "00:00";
        gameTime = 0f;
        moveCount = 0;

        if (rules.isVegasMode()) {
            gameScore = -52;
        } else {
            gameScore = 0;
        }

        updateUI();
        restartCheckAutoPromptTimer();
    }

    /// <summary>
    /// Every card press restarts the auto-prompt countdown, but the clock and the score drain start
    /// only on the first press.
    /// </summary>
    void startGameTimer() {
        restartCheckAutoPromptTimer();

        if (timerStarted) {
            return;
        }
        timerStarted = true;
        restartReduceScoreTimer();
    }

    void updateTimer() {
        if (timerStarted) {
            gameTime += Time.deltaTime;
            // The label is refreshed only when Tools.CanUpdateTime allows it for the elapsed
            // milliseconds.
            if (Tools.CanUpdateTime((int)(gameTime * 1000))) {
                timerText.text = Tools.convertToMinuteTime();
            }
        }
    }

    /// <summary>
    /// The count is clamped at 0. gameComplete passes 0 just to refresh the label.
    /// </summary>
    public void updateMoveCount(int addMove) {
        moveCount += addMove;
        if (moveCount < 0) {
            moveCount = 0;
        }
        moveStepText.text = moveCount.ToString();
    }
    /// <summary>
    /// Returns 0 when the last two history entries are a move and its direct reverse, so moving a
    /// pile back and forth earns nothing. For example, [.., 3→7, 7→3] gives 0. It reads the history
    /// as it stands at the time of the call.
    /// </summary>
    public int CalScore(int add) {
        if (moveHistory != null && moveHistory.Count > 1 &&
            (moveHistory[moveHistory.Count - 1].fromAnchorIdx == moveHistory[moveHistory.Count - 2].toAnchorIdx
            && moveHistory[moveHistory.Count - 2].fromAnchorIdx == moveHistory[moveHistory.Count - 1].toAnchorIdx)) {
            return 0;
        }
        return add;
    }

    /// <summary>
    /// Outside Vegas the score never drops below zero. A Vegas total keeps its sign, from the -52
    /// opening on, and is written with its dollar sign by updateUI.
    /// </summary>
    public void updateScore(int addScore) {
        gameScore += CalScore(addScore);
        if (gameScore < 0 && !rules.isVegasMode()) {
            gameScore = 0;
        }
        updateUI();
    }

    /// <summary>
    /// Unlike updateScore, this skips CalScore and subtracts the full amount.
    /// </summary>
    public void reduceScore(int reduceScore) {
        gameScore -= reduceScore;
        if (gameScore < 0 && !rules.isVegasMode()) {
            gameScore = 0;
        }
        updateUI();
    }

    /// <summary>
    /// Redraws the move count, the clock and the score from the fields. Tools.initTimeNumber is
    /// seeded with the elapsed milliseconds before the time text is built.
    /// </summary>
    public void updateUI() {
        moveStepText.text = moveCount.ToString();
        Tools.initTimeNumber((int)(gameTime * 1000));
        timerText.text = Tools.convertToMinuteTime();

        if (rules.isVegasMode()) {
            scoreText.text = "$" + gameScore.ToString();
        } else {
            scoreText.text = gameScore.ToString();
        }
    }

    void restartReduceScoreTimer() {
        stopReduceScoreTimer();
        startReduceScoreTimer();
    }

    void stopReduceScoreTimer() {
        if (reduceScoreTimer != null) {
            StopCoroutine(reduceScoreTimer);
            reduceScoreTimer = null;
        }
    }

    /// <summary>
    /// The score drain runs only outside Vegas and only while the clock is running.
    /// </summary>
    void startReduceScoreTimer() {
        if (rules.isVegasMode() || (!timerStarted)) {
            return;
        }
        reduceScoreTimer = StartCoroutine(reduceScore());
    }

    /// <summary>
    /// Waits one interval, subtracts the penalty, then schedules the next run. The chain continues
    /// until stopReduceScoreTimer stops the coroutine held in reduceScoreTimer.
    /// </summary>
    IEnumerator reduceScore() {
        yield return new WaitForSeconds(Global.REDUCE_SCORE_INTERVAL);
        reduceScore(Global.REDUCE_SCORE);
        startReduceScoreTimer();
    }

    /// <summary>
    /// The prompt is shown only when the table is idle. The countdown re-arms itself either way,
    /// for as long as the setting is on.
    /// </summary>
    IEnumerator checkAutoPrompt() {
        yield return new WaitForSeconds(Global.AUTO_PROMPT_INTERVAL);
        if (curState == GameState.None) {
            smartPrompt.showAutoPrompt();
        }
        startCheckAutoPromptTimer();
    }

    /// <summary>
    /// Nothing starts when the automatic prompt is turned off in settings.
    /// </summary>
    void startCheckAutoPromptTimer() {
        if (!LocalDB.getAutoPrompt()) {
            return;
        }
        autoPromptTimer = StartCoroutine(checkAutoPrompt());
    }

    /// <summary>
    /// Stopping the countdown also hides any prompt that is showing.
    /// </summary>
    public void stopCheckAutoPromptTimer() {
        if (autoPromptTimer != null) {
            StopCoroutine(autoPromptTimer);
            autoPromptTimer = null;
            smartPrompt.stopAutoPrompt();

        }
    }

    public void restartCheckAutoPromptTimer() {
        stopCheckAutoPromptTimer();
        startCheckAutoPromptTimer();
    }

    public void handleMsg(MsgDefine.MsgID msgId, object body, Action action) {
        // Stored first so that Escape in Update can close whatever this message opened.
        this.curMsgId = msgId;
        switch (msgId) {
            case (MsgDefine.MsgID.ShowGameOptionDlg):
                gameOptionDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowHelpDlg):
                helpDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowHighScoreDlg):
                highScoreDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowSettingDlg):
                settingDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowStatisticsDlg):
                statisticsDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowWinDlg):
                winDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowNewRecordDlg):
                newRecordDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowDailyDlg):
                dailyDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.HideDailyDlg):
                dailyDlg.hide(true, action);
                break;
            case (MsgDefine.MsgID.ShowTrophyRoomDlg):
                trophyroom.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowDailyQuitDlg):
                dailyQuitDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowDailyOptionDlg):
                dailyOptionDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.HideDailyOptionDlg):
                dailyOptionDlg.hide(false, action);
                break;
            // When NetManager.index already matches the won day, the ranking counts as loaded at
            // once. Otherwise victoryLoaded waits for the load callback.
            case (MsgDefine.MsgID.LoadingVictory):
                dailyData = null;
                dailyData = Global.dailydata[LocalDB.getCurDailyData()];
                victoryLoaded = false;
                if (dailyData != null) {
                    int idx = 0;
                    if (dailyData.year == 2017)
                        idx = 153 + new DateTime(dailyData.year, dailyData.month, LocalDB.getInDailyDay()).DayOfYear;
                    else
                        idx = new DateTime(dailyData.year, dailyData.month, LocalDB.getInDailyDay()).DayOfYear - Global.begainDay + 1;
                    if (idx == NetManager.index)
                        victoryLoaded = true;
                    else {
                        NetManager.LoadRankingData(idx, 0, (bool done) => {
                            victoryLoaded = done;
                        });
                    }
                }
                break;
            case (MsgDefine.MsgID.ShowDailyWinDlg):
                // The calendar behind shows this month; the played month stays the stored one.
                int played = LocalDB.getCurDailyData();
                dailyVictoryDlg.show(body, action);
                dailyDlg.show(0, action);
                LocalDB.updateCurDailyData(played);
                break;
            case (MsgDefine.MsgID.HideDailyWinDlg):
                // ClickNearestDay on the daily dialog is passed as the action for when the victory
                // dialog hides.
                dailyVictoryDlg.hide(false,dailyDlg.ClickNearestDay);
                break;
            // Shows the loading state and gives RankListDlg the day's index. Loading hides at once
            // when that ranking is already the one in NetManager, and otherwise hides from the
            // load callback.
            case (MsgDefine.MsgID.LoadingRanking):
                dailyDlg.OnLoading();
                dailyData = null;
                dailyData = Global.dailydata[LocalDB.getCurDailyData()];
                if (dailyData != null) {
                    int idx = 0;
                    if (dailyData.year == 2017)
                        idx = 153 + new DateTime(dailyData.year, dailyData.month, LocalDB.getInDailyDay()).DayOfYear;
                    else
                        idx = new DateTime(dailyData.year, dailyData.month, LocalDB.getInDailyDay()).DayOfYear - Global.begainDay + 1;
                    RankListDlg.index = idx;
                    if (idx == NetManager.index) dailyDlg.HideLoading(true);
                    else {
                        NetManager.LoadRankingData(idx, 1, (bool done) => {dailyDlg.HideLoading(done);});
                    }
                }
                break;
            case (MsgDefine.MsgID.ShowRankListDlg):
                rankListDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowNoValidDlg):
                noValidDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowInputNameDlg):
                inputNameDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowGetNewCardDlg):
                getNewCardDlg.show(body, action);
                // The share flag is stored each time this dialog is shown.
                LocalDB.setHasShare();
                break;
            case (MsgDefine.MsgID.ShowQuitDlg):
                quitDlg.show(body, action);
                break;
            case (MsgDefine.MsgID.ShowEvaluateDlg):
                evaluateDlg.show(body, action);
                break;
        }
    }
    public void SetVictoryLoaded(bool value) {
        victoryLoaded = value;
    }
    public bool GetVivtoryLoaded() {
        return victoryLoaded;
    }

    public int getGameScore() {
        return gameScore;
    }

    public int getMoveCount() {
        return moveCount;
    }

    public float getGameTime() {
        return gameTime;
    }

    public int getRankIdx() {
        return rankIdx;
    }

    /// <summary>
    /// Both branches store the deal-3 flag, let the rules apply it, and recheck auto-collect; only
    /// the stored value differs.
    /// </summary>
    public void updateDeal3(bool deal3) {
        if (deal3) {
            LocalDB.updateSolitaireDeal3(true);
            rules.updateDeal3();
            updateAutoCollectDlg();
        } else {
            LocalDB.updateSolitaireDeal3(false);
            rules.updateDeal3();
            updateAutoCollectDlg();
        }

    }

    public int[] getRankScore() {
        return rankScore;
    }

    public string[] getRankTime() {
        return rankTime;
    }

    public GameMode getGameMode() {
        return mode;
    }

    /// <summary>
    /// Also updates the bottom panel's mode display. Persisting the mode is left to the callers.
    /// </summary>
    public void setGameMode(GameMode mode) {
        this.mode = mode;
 
        bottomPanel.ShowMode(mode);
    }

    /// <summary>
    /// Finds the first slot the score beats strictly, so ties rank below older entries. For
    /// example, [500, 300, 100] with a score of 300 gives rankIdx 2, and the table becomes [500,
    /// 300, 300]. Fastest time, fewest moves and high score are then kept per deal-3 setting.
    /// </summary>
    void checkNewRecord() {
        rankIdx = Global.RANK_COUNT;
        for (int i = 0; i < Global.RANK_COUNT; i++) {
            if (gameScore > rankScore[i]) {
                rankIdx = i;
                break;
            }
        }

        if (rankIdx < Global.RANK_COUNT) {
            for (int i = Global.RANK_COUNT - 1; i > rankIdx; i--) {
                rankScore[i] = rankScore[i - 1];
                rankTime[i] = rankTime[i - 1];
            }
            rankScore[rankIdx] = gameScore;
            rankTime[rankIdx] = DateTime.Now.ToString();

            for (int i = 0; i < Global.RANK_COUNT; i++) {
                LocalDB.updateRankScore(rankScore[i], i);
                LocalDB.updateRankTime(rankTime[i], i);
            }
        }

        LocalDB.updateGameWinCount(1, LocalDB.solitaireDeal3);

        if ((int)gameTime < LocalDB.getFastestWinTime(LocalDB.solitaireDeal3)) {
            LocalDB.updateFastestWinTime((int)gameTime, LocalDB.solitaireDeal3);
        }

        if (moveCount < LocalDB.getFewestMove(LocalDB.solitaireDeal3)) {
            LocalDB.updateFewestMove(moveCount, LocalDB.solitaireDeal3);
        }

        if (gameScore > LocalDB.getHighScore(LocalDB.solitaireDeal3)) {
            LocalDB.updateHighScore(gameScore, LocalDB.solitaireDeal3);
        }
    }

    /// <summary>
    /// Applies the new back to the deck and the prompt cards; it does not save the choice.
    /// </summary>
    public void changeCardBack(int id) {
        cardBackSprite = cardBackSprites[id];
        rules.deck.ChangeCardBack(cardBackSprite);
        smartPrompt.changeCardBack(cardBackSprite);
    }

    /// <summary>
    /// Face, suit sprites and colours all share the same id, so every one of these arrays must be
    /// long enough for it.
    /// </summary>
    public void changeCardFace(int id) {
        cardFaceSprite = cardFaceSprites[id];
        clubSprite = clubSprites[id];
        diamondSprite = diamondSprites[id];
        spadeSprite = spadeSprites[id];
        heartSprite = heartSprites[id];

        black = blackColors[id];
        red = redColors[id];

        rules.deck.ChangeCardFace(cardFaceSprite, clubSprite, diamondSprite, spadeSprite, heartSprite, black, red);
        smartPrompt.changeCardFace(cardFaceSprite, clubSprite, diamondSprite, spadeSprite, heartSprite, black, red);
    }

    public void changeTheme(int id) {
        themeSprite = themeSprites[id];
        bgTheme.sprite = themeSprite;
    }

    public void changeLanguage(int id) {
        // The language changes only once the known-language list exists, and id indexes into that
        // list.
        if (Localization.knownLanguages != null)
            Localization.Language = Localization.knownLanguages[id];
    }
}
