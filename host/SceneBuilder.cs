// The scene that Unity would load: every object the scripts reference, built in code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SolitaireHost
{
    public class SceneOptions
    {
        /// <summary>Run A as the win-celebration test driver with this animation (null: A stays idle).</summary>
        public AnimatorCtrl.Type? Celebrate;
        /// <summary>The animation's variant (CircleAnimator.Type or FourCircleAnimator.Type).</summary>
        public int Variant;
    }

    public partial class SceneBuilder
    {
        // How many choices each chooser (SelectDlg) offers; Game's sprite arrays hold as many.
        // The last card back is the share reward (shown only after a share).
        public const int CardBackCount = 5;   // LocalDB default id 3; id 4 is the reward
        public const int CardFaceCount = 6;   // LocalDB default id 5
        public const int ThemeCount = 6;      // LocalDB default id 5

        // Board geometry in canvas units (one unit is one screen pixel; the canvas is centred on
        // the origin). Seven columns 150 apart; the top row (stock, waste, foundations) sits more
        // than a card height above the columns so drops are never taken by the wrong row.
        public const float CardWidth = 136, CardHeight = 190;
        public const float ColumnStep = 150, TopRowY = 620, ColumnsY = 400;

        public Camera Camera;
        public Canvas Canvas;
        public Transform CanvasTransform;
        public EventSystem EventSystem;
        public AudioPlayer AudioPlayer;
        public Global Global;
        public A A;
        public Game Game;
        public Image Background;
        public Text TimerText, ScoreText, MoveText;
        public Transform SolitairePanel;
        public CardAnchor[] Anchors;
        public DealFromAnchor Stock;
        public DealToAnchor Waste;
        public AnimatorAnchor AnimatorAnchor;
        public Card CardPrefab;
        public Card[] Cards;
        public MoveCard MoveCard;
        public SmartMovePrompt Prompt;
        public BottomPanel BottomPanel;
        public Button QuitDaily;
        /// <summary>Every button that calls Game.onClick, by name ("Hint", "Undo", ...).</summary>
        public Dictionary<string, Button> GameButtons = new Dictionary<string, Button>();
        public AutoPlay AutoPlay;
        public FPS Fps;
        public DateTimeToString DateTimeToString;

        /// <summary>
        /// A fresh world (Driver.Reset) with the whole scene, woken in an order that works:
        /// EventSystem, AudioPlayer, Global, then the canvas (Game before its board and the
        /// dialogs), the 52 cards, A and the overlays; then one frame so every Start runs.
        /// </summary>
        public static SceneBuilder Build(SceneOptions o = null)
        {
            if (o == null) o = new SceneOptions();
            // The message registry is static and compares by reference, so the Game of an earlier
            // scene would keep getting messages after Reset destroyed it.
            if ((object)Game.instance != null) MsgFacade.removeMediator(Game.instance);
            Driver.Reset();
            SceneBuilder s = new SceneBuilder();
            s.BuildAll(o);
            return s;
        }

        void BuildAll(SceneOptions o)
        {
            // Objects outside the scene: the card prefab and the Resources placeholders.
            BuildAssets();

            GameObject es = Inactive("EventSystem");
            EventSystem = es.AddComponent<EventSystem>();

            GameObject ap = Inactive("AudioPlayer");
            AudioPlayer = ap.AddComponent<AudioPlayer>();

            GameObject gl = Inactive("Global");
            Global = gl.AddComponent<Global>();
            Global.nums = Sprs("num_", 13);
            Global.crowns = Sprs("crown_", 4);
            Global.CARD_SHAKE_X = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, -18), new Keyframe(2, 18),
                new Keyframe(3, -12), new Keyframe(4, 12), new Keyframe(5, -6), new Keyframe(6, 0));

            // The canvas stays inactive while it is filled, so nothing under it wakes early.
            GameObject canvasGo = Node("Canvas", null, false);
            CanvasTransform = canvasGo.transform;
            ((RectTransform)CanvasTransform).sizeDelta = new Vector2(Screen.width, Screen.height);
            Canvas = canvasGo.AddComponent<Canvas>();
            GameObject camGo = new GameObject("Main Camera");
            camGo.transform.SetParent(CanvasTransform, false);
            Camera = camGo.AddComponent<Camera>();
            Canvas.worldCamera = Camera;

            Background = Img("Background", CanvasTransform);
            RT(Background).sizeDelta = new Vector2(Screen.width, Screen.height);
            Background.raycastTarget = false;

            BuildGame();
            BuildBottomPanel();
            BuildDialogs(CanvasTransform);

            GameObject aGo = Inactive("A");
            A = aGo.AddComponent<A>();
            A.active = o.Celebrate.HasValue;
            A.animationtype = o.Celebrate.HasValue ? o.Celebrate.Value : AnimatorCtrl.Type.Circle;
            A.circleType = (CircleAnimator.Type)o.Variant;
            A.type = (FourCircleAnimator.Type)o.Variant;
            A.angleSpeed = 360;
            A.center = Vector2.zero;
            A.circleCout1 = 3;
            A.deltaradiu1 = 3;
            A.minRadius1 = 250;
            A.maxRadius1 = 420;
            A.radius1 = 320;
            A.centers = new Vector2[] { new Vector2(-260, 380), new Vector2(260, 380), new Vector2(-260, -380), new Vector2(260, -380) };
            A.circleCout2 = 3;
            A.deltaradiu2 = 0;
            A.minRadius2 = 150;
            A.maxRadius2 = 150;
            A.radius2 = 170;
            A.radius3 = 60;
            A.time = 5;
            A.deltaTime = 0.1f;
            A.mode = WrapMode.Loop;

            // Overlays (outside the canvas: the FPS button switches the canvas off and on).
            AutoPlay = Inactive("AutoPlay").AddComponent<AutoPlay>();
            Fps = Inactive("FPS").AddComponent<FPS>();
            DateTimeToString = Inactive("DateTimeToString").AddComponent<DateTimeToString>();

            // Wake: Global reads the EventSystem and sets up LocalDB, which Game's Awake reads;
            // Game wakes before its board (parent first).
            es.SetActive(true);
            ap.SetActive(true);
            gl.SetActive(true);
            canvasGo.SetActive(true);

            // The scene's 52 cards, made from the prefab once Game is awake (a card's Awake takes
            // Game's card back).
            Cards = new Card[52];
            for (int i = 0; i < Cards.Length; i++)
            {
                Card c = UnityEngine.Object.Instantiate<Card>(CardPrefab);
                c.name = "Card" + i;
                c.transform.SetParent(Game.cardsParent, false);
                Cards[i] = c;
            }
            Game.cards = Cards;

            aGo.SetActive(true);
            AutoPlay.gameObject.SetActive(true);
            Fps.gameObject.SetActive(true);
            DateTimeToString.gameObject.SetActive(true);

            Driver.Step();
        }

        /// <summary>A scene root that wakes only when it is set active.</summary>
        static GameObject Inactive(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        void BuildAssets()
        {
            // The card: its own Image (back or face) and Card; child 0 is the face with the value
            // and suit images, which take no touches (the card itself does).
            GameObject card = Driver.CreateAsset("Card", typeof(RectTransform));
            ((RectTransform)card.transform).sizeDelta = new Vector2(CardWidth, CardHeight);
            card.AddComponent<Image>();
            GameObject face = Node("Face", card.transform);
            ((RectTransform)face.transform).sizeDelta = new Vector2(CardWidth, CardHeight);
            Image value = Img("Value", face.transform);
            RT(value).anchoredPosition = new Vector2(-40, 65);
            Text valueText = Label("ValueText", face.transform);
            RT(valueText).anchoredPosition = new Vector2(-40, 65);
            Image small = Img("SmallSuit", face.transform);
            RT(small).anchoredPosition = new Vector2(40, 65);
            Image big = Img("BigSuit", face.transform);
            RT(big).anchoredPosition = new Vector2(0, -20);
            foreach (Graphic g in new Graphic[] { value, valueText, small, big }) g.raycastTarget = false;
            CardPrefab = card.AddComponent<Card>();
            CardPrefab.valueImage = value;
            CardPrefab.valueText = valueText;
            CardPrefab.smallSuitImg = small;
            CardPrefab.bigSuitImg = big;
            // Canvas units per second (the slow speed, a quarter, is used from the stock).
            CardPrefab.moveSpeed = 6000f;
            CardPrefab.boundRate = 0.2f;

            // Resources placeholders: the four suit effects and the touch line segment.
            foreach (string name in new string[] { "mHua", "fKuai", "hTao", "hXin" })
            {
                GameObject effect = Driver.CreateAsset(name);
                effect.AddComponent<ParticleSystem>();
                Driver.RegisterResource("Effects/" + name, effect);
            }
            GameObject seg = Driver.CreateAsset("LineSegObj");
            seg.AddComponent<LineRenderer>();
            Driver.RegisterResource("TouchLine/LineSegObj", seg);
        }

        void BuildGame()
        {
            // Game covers the screen; the board is under it, so pointer events on cards and
            // anchors go up to Game's handlers.
            GameObject gameGo = Node("Game", CanvasTransform);
            ((RectTransform)gameGo.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            Image hit = gameGo.AddComponent<Image>();
            hit.color = new Color(0, 0, 0, 0);
            Game = gameGo.AddComponent<Game>();
            Game g = Game;
            g.canvas = Canvas;
            g.bgTheme = Background;
            g.ruleType = Rules.RuleType.Solitaire;

            g.cardBackSprites = Sprs("cardback_", CardBackCount);
            g.cardFaceSprites = Sprs("cardface_", CardFaceCount);
            g.clubSprites = Sprs("club_", CardFaceCount);
            g.diamondSprites = Sprs("diamond_", CardFaceCount);
            g.spadeSprites = Sprs("spade_", CardFaceCount);
            g.heartSprites = Sprs("heart_", CardFaceCount);
            g.themeSprites = Sprs("theme_", ThemeCount);
            g.blackColors = new Color[CardFaceCount];
            g.redColors = new Color[CardFaceCount];
            for (int i = 0; i < CardFaceCount; i++)
            {
                g.blackColors[i] = Color.black;
                g.redColors[i] = Color.red;
            }

            // The top bar: time, score, moves.
            GameObject top = Node("TopBar", gameGo.transform);
            ((RectTransform)top.transform).anchoredPosition = new Vector2(0, 870);
            TimerText = Label("Time", top.transform, "00:00");
            RT(TimerText).anchoredPosition = new Vector2(-300, 0);
            ScoreText = Label("Score", top.transform, "0");
            MoveText = Label("Moves", top.transform, "0");
            RT(MoveText).anchoredPosition = new Vector2(300, 0);
            g.timerText = TimerText;
            g.scoreText = ScoreText;
            g.moveStepText = MoveText;

            // The board.
            GameObject panel = Node("SolitairePanel", gameGo.transform);
            ((RectTransform)panel.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            SolitairePanel = panel.transform;
            g.solitairePanel = SolitairePanel;

            Anchors = new CardAnchor[14];
            Stock = AddAnchor<DealFromAnchor>(0, "DealFrom", new Vector2(3 * ColumnStep, TopRowY), CardAnchor.AnchorType.DealFrom);
            GameObject normal = Node("Normal", Stock.transform);
            Img("Recycle", normal.transform).raycastTarget = false;
            GameObject vegas = Node("Vegas", Stock.transform);
            Stock.normalPanel = normal;
            Stock.vegasPanel = vegas;
            Text outFlips = Label("OutFlips", vegas.transform, "NO MORE FLIPS");
            outFlips.raycastTarget = false;
            Stock.vegasOutFlips = outFlips.gameObject;
            GameObject dealsLeft = Node("DealsLeft", vegas.transform);
            Stock.vegasDealsLeft = dealsLeft;
            Stock.vegasDealsLeftNum = Label("Num", dealsLeft.transform);
            Stock.vegasDealsLeftNum.raycastTarget = false;
            vegas.SetActive(false);
            Stock.extraSiblingIdx = 2;

            Waste = AddAnchor<DealToAnchor>(1, "DealTo", new Vector2(2 * ColumnStep, TopRowY), CardAnchor.AnchorType.DealTo);
            for (int i = 0; i < 4; i++)
                AddAnchor<SeqSinkAnchor>(2 + i, "SeqSink" + i, new Vector2((i - 3) * ColumnStep, TopRowY), CardAnchor.AnchorType.SeqSink);
            for (int i = 0; i < 7; i++)
                AddAnchor<GenericAnchor>(6 + i, "Generic" + i, new Vector2((i - 3) * ColumnStep, ColumnsY), CardAnchor.AnchorType.Generic);
            AnimatorAnchor = AddAnchor<AnimatorAnchor>(13, "AnimatorAnchor", Vector2.zero, CardAnchor.AnchorType.Generic);
            AnimatorAnchor.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            AnimatorAnchor.GetComponent<Image>().raycastTarget = false;
            g.solitaireCardAnchors = Anchors;
            g.animatorAnchor = AnimatorAnchor;

            // Where cards wait before the deal (at the stock) and where cleared cards go.
            GameObject dealPos = Node("DealPos", SolitairePanel);
            ((RectTransform)dealPos.transform).anchoredPosition = new Vector2(3 * ColumnStep, TopRowY);
            g.dealPosTrans = dealPos.transform;
            GameObject cardsParent = Node("Cards", SolitairePanel);
            ((RectTransform)cardsParent.transform).anchoredPosition = new Vector2(3 * ColumnStep, TopRowY);
            g.cardsParent = cardsParent.transform;

            // The held cards, drawn above the board, with the frame around them.
            GameObject moving = Node("MoveCard", gameGo.transform);
            ((RectTransform)moving.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            Image effect = Img("GrabEffect", moving.transform);
            effect.raycastTarget = false;
            MoveCard = moving.AddComponent<MoveCard>();
            MoveCard.grabEffect = RT(effect);
            MoveCard.offsetHeight = 28;
            MoveCard.offsetWidth = 28;
            g.movingCard = MoveCard;
            g.movingCards = new Card[0];

            // The hint shows its preview cards above everything on the board.
            GameObject prompt = Node("SmartMovePrompt", gameGo.transform);
            ((RectTransform)prompt.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            Prompt = prompt.AddComponent<SmartMovePrompt>();
            g.smartPrompt = Prompt;

            g.cardPrefab = CardPrefab;
        }

        T AddAnchor<T>(int idx, string name, Vector2 pos, CardAnchor.AnchorType type) where T : CardAnchor
        {
            GameObject go = Node(name, SolitairePanel);
            RectTransform rt = (RectTransform)go.transform;
            rt.sizeDelta = new Vector2(CardWidth, CardHeight);
            rt.anchoredPosition = pos;
            go.AddComponent<Image>().sprite = Spr("anchor_" + name);
            T a = go.AddComponent<T>();
            a.anchorType = type;
            Anchors[idx] = a;
            return a;
        }

        void BuildBottomPanel()
        {
            // The tab above the panel that slides with it; its arrow turns when the panel hides.
            GameObject up = Node("Up", CanvasTransform);
            RectTransform upRt = (RectTransform)up.transform;
            upRt.anchoredPosition = new Vector2(0, -770);
            Button showBottom = GameButton("ShowBottom", up.transform);
            Image arrow = Img("Arrow", showBottom.transform);
            arrow.raycastTarget = false;

            GameObject panel = Node("BottomPanel", CanvasTransform);
            RectTransform rt = (RectTransform)panel.transform;
            rt.sizeDelta = new Vector2(Screen.width, 160);
            // The panel's origin is the screen's centre, so the left-handed layout (x mirrored)
            // matches the swap of the end buttons.
            rt.anchoredPosition = new Vector2(0, -880);
            panel.AddComponent<Image>();
            BottomPanel b = panel.AddComponent<BottomPanel>();
            BottomPanel = b;
            b.arrow = RT(arrow);
            b.up = upRt;
            b.hidePos = rt.anchoredPosition + new Vector2(0, -200);
            b.hidePosUp = upRt.anchoredPosition + new Vector2(0, -200);
            b.begainPos = new Vector2(-442, 0);
            b.setting = (RectTransform)GameButton("Setting", panel.transform).transform;
            Button daily = GameButton("Daily", panel.transform);
            b.daily = (RectTransform)daily.transform;
            b.redPoint = Img("RedPoint", daily.transform).gameObject;
            b.redPoint.GetComponent<Image>().raycastTarget = false;
            b.game = (RectTransform)GameButton("Game", panel.transform).transform;
            b.hint = (RectTransform)GameButton("Hint", panel.transform).transform;
            Button undo = GameButton("Undo", panel.transform);
            undo.GetComponent<Image>().sprite = Spr("undo_unable");
            b.undo = (RectTransform)undo.transform;
            b.undoEnable = Spr("undo_enable");
            QuitDaily = Btn("QuitDaily", panel.transform, b.quitDailyMode);
            b.quitDaily = (RectTransform)QuitDaily.transform;
            QuitDaily.gameObject.SetActive(false);      // shown in daily games only
            Text mode = Label("GameMode", panel.transform);
            RT(mode).anchoredPosition = new Vector2(Screen.width / 2f, 60);
            b.gameMode = mode.gameObject.AddComponent<Loaclize>();
            Game.bottomPanel = b;
        }

        /// <summary>A button whose click calls Game.onClick with itself (Game reads its name).</summary>
        public Button GameButton(string name, Transform parent)
        {
            Button b = Btn(name, parent, null);
            b.onClick.AddListener(() => Game.onClick(b.gameObject));
            GameButtons[name] = b;
            return b;
        }

        // ---- shared UI helpers (the dialogs part uses them too) ----

        public GameObject Node(string name, Transform parent, bool active = true)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (!active) go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public Text Label(string name, Transform parent, string text = "")
        {
            Text t = Node(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public Image Img(string name, Transform parent, Sprite sprite = null)
        {
            Image i = Node(name, parent).AddComponent<Image>();
            i.sprite = sprite;
            return i;
        }

        public Button Btn(string name, Transform parent, UnityAction onClick)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        public Toggle Tgl(string name, Transform parent, UnityAction<bool> onChange, bool isOn = false)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<Image>();
            Toggle t = go.AddComponent<Toggle>();
            t.isOn = isOn;
            if (onChange != null) t.onValueChanged.AddListener(onChange);
            return t;
        }

        /// <summary>The RectTransform of a UI component's object.</summary>
        public static RectTransform RT(Component c)
        {
            return (RectTransform)c.transform;
        }

        public Sprite Spr(string name)
        {
            return new Sprite { name = name };
        }

        public Sprite[] Sprs(string prefix, int count)
        {
            Sprite[] a = new Sprite[count];
            for (int i = 0; i < count; i++) a[i] = Spr(prefix + i);
            return a;
        }
    }
}
