// The debug and test components (AutoPlay, the win-celebration driver, the FPS and
// Auto_SendData overlays) and the pieces the game offers to callers (ExpressionParser,
// ShapeUtility/TouchLine, the scene helpers, Deck).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SolitaireHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PiecesTests : SceneTest
{
    /// <summary>Lets time pass in half seconds until the printed state shows <paramref name="text"/>.</summary>
    string WaitFor(string text, float maxSeconds)
    {
        string s = Run("show");
        for (float t = 0; t < maxSeconds && !s.Contains(text); t += 0.5f) s = Run("wait 0.5");
        return s;
    }

    string Counts()
    {
        return string.Join(" ", S.Anchors.Select(a => a.getCardCount()));
    }

    static T Private<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", was " + actual);
    }

    // The AUTOPLAY button plays on its own, stops on a second press, and hands over to
    // auto-collect, which wins (this seeded deal is one the rules' auto play can solve).
    [Fact]
    public void AutoPlayButtonPlaysUntilAutoCollectWins()
    {
        Driver.Seed(3);
        Start();
        string dealt = Counts();
        Run("gui AUTOPLAY");
        Run("gui AUTOPLAY");
        string stopped = Counts();
        Assert.NotEqual(dealt, stopped);
        Run("wait 2");
        Assert.Equal(stopped, Counts());

        Run("gui AUTOPLAY");
        for (int i = 0; i < 60 && S.Game.getCurState() != Game.GameState.Win; i++) Run("wait 0.5");
        Assert.Equal(Game.GameState.Win, S.Game.getCurState());
        for (int f = 2; f <= 5; f++) Assert.Equal(13, Anchor(f).getCardCount());
        Assert.Contains("[NewRecordDlg]", WaitFor("[NewRecordDlg]", 20));
        // Auto play never starts the clock, so the time bonus meets 0 seconds and logs it.
        Assert.Equal(new[] { "Take 0 seconds.Attempted to divide by zero." }, Driver.Errors);
    }

    // A, active with a chosen animation, lays the 52 cards out on the celebration anchor,
    // runs the animation, sends them back to the foundations, shows the cleared screen, then the
    // win dialog.
    [Fact]
    public void CelebrationDriverRunsEachAnimationToTheWinDialog()
    {
        foreach (AnimatorCtrl.Type type in new[] { AnimatorCtrl.Type.Circle, AnimatorCtrl.Type.FourCircle, AnimatorCtrl.Type.ArchimedeanSpiralAnimator })
        {
            ResetStatics();
            Start(new SceneOptions { Celebrate = type, Variant = 1 });
            Assert.Equal(52, Anchor(13).getCardCount());
            Assert.Contains("[AllCleared]", WaitFor("[AllCleared]", 15));
            Assert.Equal(0, Anchor(13).getCardCount());
            for (int f = 2; f <= 5; f++) Assert.Equal(13, Anchor(f).getCardCount());
            Assert.Contains("[WinDlg]", WaitFor("[WinDlg]", 5));
        }
        Assert.Empty(Driver.Errors);
    }

    // The FPS label hides and shows the UI, 30 and 60 set the frame rate; Auto_SendData
    // puts the test scores on the "...32" leaderboards.
    [Fact]
    public void FpsOverlayAndAutoSendData()
    {
        Start();
        Run("gui " + Driver.GuiLabels.First(l => l.Contains("MB")));
        Assert.False(S.CanvasTransform.gameObject.activeSelf);
        Run("gui " + Driver.GuiLabels.First(l => l.Contains("MB")));
        Assert.True(S.CanvasTransform.gameObject.activeSelf);
        Run("gui 30");
        Assert.Equal(30, Application.targetFrameRate);
        Run("gui 60");
        Assert.Equal(60, Application.targetFrameRate);

        Run("gui Auto_SendData");
        string high = null, few = null;
        IvyCloud.Instance.RequestCloudLeaderBoardsData(Global.RANK_DATA_HIGHSCORE_NAME + 32, 0, 10, false, r => high = r);
        IvyCloud.Instance.RequestCloudLeaderBoardsData(Global.RANK_DATA_FEWESTMOVES_NAME + 32, 0, 10, true, r => few = r);
        Driver.Step(2);
        Assert.Contains("\"s\":11000", high);
        Assert.Contains("\"s\":135", few);
        Assert.Empty(Driver.Errors);
    }

    /// <summary>The plainest subclass: an operand is a number.</summary>
    class Calculator : ExpressionParser
    {
        protected override float ParseSpecStr(string s) { return float.Parse(s); }
    }

    static float Eval(string e)
    {
        return float.Parse(new Calculator().ParseExpression(e));
    }

    // Precedence, left-to-right order, parentheses, unary minus, the postfix ^ (square),
    // ~ (square root) and % (hundredth), and what bad input does.
    [Fact]
    public void ExpressionParserEvaluates()
    {
        Assert.Equal(7, Eval("1+2*3"));
        Assert.Equal(3, Eval("10-4-3"));
        Assert.Equal(1, Eval("8/4/2"));
        Assert.Equal(9, Eval("(1+2)*3"));
        Assert.Equal(12, Eval("2*(3+(4-1))"));
        Assert.Equal(3, Eval("-2+5"));
        Assert.Equal(-6, Eval("2*-3"));
        Assert.Equal(-9, Eval("1+2*-3-4"));
        Assert.Equal(-120, Eval("2*-3*4*5"));
        Assert.Equal(5, Eval("2-(-3)"));
        Assert.Equal(10, Eval("3^+1"));
        Assert.Equal(25, Eval("(2+3)^"));
        Assert.Equal(3, Eval("9~"));
        Assert.Equal(0.5f, Eval("50%"));
        Assert.Equal(3, Eval("1.5*2"));
        Assert.Equal(1.00001f, Eval("1/100000+1"));     // results in exponent form are written back plainly
        Assert.Equal(1e10f, Eval("100000*100000+1"));
        Assert.True(float.IsPositiveInfinity(Eval("1/0")));
        Assert.Throws<FormatException>(() => Eval("1+a"));
        Assert.ThrowsAny<Exception>(() => Eval("(1+2"));
    }

    /// <summary>Draws as a finger would: every frame the line takes the pointer's position.</summary>
    class Pen : MonoBehaviour
    {
        public TouchLine Line;
        void Update() { Line.GenerateTouchLine(); }
    }

    // Point in polygon, and a touch line drawn through the pointer that closes on itself
    // (a lasso) and then tells what lies inside.
    [Fact]
    public void ShapeUtilityAndTouchLineLasso()
    {
        List<Vector3> square = new List<Vector3> { new Vector3(0, 0), new Vector3(100, 0), new Vector3(100, 100), new Vector3(0, 100), new Vector3(0, 0) };
        Assert.Equal(1, ShapeUtility.IsPointInPolygon(new Vector3(50, 50), square, 4));
        Assert.Equal(0, ShapeUtility.IsPointInPolygon(new Vector3(150, 50), square, 4));
        Assert.Equal(0, ShapeUtility.IsPointInPolygon(new Vector3(-20, 70), square, 4));

        Start();
        TouchLine line = new TouchLine();
        line.InitTouchLine();
        Pen pen = new GameObject("Pen").AddComponent<Pen>();
        pen.Line = line;
        Driver.PointerDown(pen.gameObject, new Vector2(300, 300));
        Driver.Step();
        foreach (Vector2 p in new[] { new Vector2(800, 300), new Vector2(800, 800), new Vector2(400, 800) })
        {
            Driver.PointerMove(p);
            Driver.Step();
        }
        Assert.Equal(3, line.lineRenderList.Count);
        Assert.False(line.IsLinesClosed());
        Driver.PointerMove(new Vector2(400, 200));     // crosses the first stroke
        Driver.Step();
        Driver.PointerUp(new Vector2(400, 200));
        Assert.True(line.IsLinesClosed());
        Assert.True(line.IsPointInPolygon(Camera.main.ScreenToWorldPoint(new Vector3(600, 500))));
        Assert.False(line.IsPointInPolygon(Camera.main.ScreenToWorldPoint(new Vector3(900, 500))));
        Assert.False(line.IsPointInPolygon(Camera.main.ScreenToWorldPoint(new Vector3(200, 500))));
        Transform parent = GameObject.Find("lineParent").transform;
        Assert.Equal(4, parent.childCount);

        line.ReleaseLineParams(true);
        Driver.Step();
        Assert.Equal(0, parent.childCount);

        // A straight line keeps one segment, from the first touch to the pointer: no closed shape.
        line.SetStraightLine(true);
        Driver.PointerDown(pen.gameObject, new Vector2(300, 300));
        line.SetFirstTouchPoint(line.GetScreenToWorldPoint());
        Driver.Step();
        foreach (Vector2 p in new[] { new Vector2(800, 300), new Vector2(800, 800) })
        {
            Driver.PointerMove(p);
            Driver.Step();
        }
        Assert.Single(line.lineRenderList);
        Assert.False(line.IsLinesClosed());
        Assert.Empty(Driver.Errors);
    }

    static GameObject UiNode(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // The helpers that work on transforms, meshes, cameras, scenes and tweens.
    [Fact]
    public void SceneHelpersOnTheirOwnObjects()
    {
        Start();
        GameObject fixedGo = new GameObject("Fixed");
        fixedGo.transform.eulerAngles = new Vector3(0, 0, 30);
        fixedGo.AddComponent<FixedAxis>().fixZ = true;
        GameObject spinner = new GameObject("Spinner");
        IgnoreTimeScale spin = spinner.AddComponent<IgnoreTimeScale>();
        spin.Z = true;
        spin.angleSpeed = 60;
        GameObject key = new GameObject("KeyInput");
        key.AddComponent<KeyInput>();

        Driver.Step();
        Assert.False(key.activeSelf);
        fixedGo.transform.eulerAngles = new Vector3(10, 20, 50);
        float turned = spinner.transform.eulerAngles.z;
        Time.timeScale = 0;
        Driver.Step(60);
        Time.timeScale = 1;
        Near(new Vector3(10, 20, 30), fixedGo.transform.eulerAngles);
        Assert.Equal(turned + 60, spinner.transform.eulerAngles.z, 1);     // one second of real time

        // DragTest: the panel follows the pointer by the distance it moved.
        GameObject panel = UiNode("Panel", UiNode("Parent", UiNode("Root", null).transform).transform);
        DragTest drag = panel.AddComponent<DragTest>();
        Driver.Drag(panel, Driver.ScreenPoint(panel) + new Vector2(100, 50));
        Assert.False(drag.isOnDrag);
        Near(new Vector2(100, 50), ((RectTransform)panel.transform).anchoredPosition);

        // CombineMeshes: the children's meshes become one, with their materials in order.
        GameObject combined = new GameObject("Combined");
        Material[] mats = { new Material { name = "m1" }, new Material { name = "m2" } };
        foreach (Material m in mats)
        {
            GameObject part = new GameObject("Part");
            part.transform.SetParent(combined.transform, false);
            part.AddComponent<MeshFilter>();
            part.AddComponent<MeshRenderer>().sharedMaterial = m;
        }
        combined.AddComponent<CombineMeshes>();

        // The gizmo helpers: their corners are what the editor would draw.
        GameObject box = new GameObject("Box");
        box.transform.position = new Vector3(10, 0, 0);
        BoxCollider bc = box.AddComponent<BoxCollider>();
        bc.center = new Vector3(0, 1, 0);
        bc.size = new Vector3(2, 2, 2);
        GetVertexsOfColider corners = box.AddComponent<GetVertexsOfColider>();
        FOV fov = new GameObject("FOV").AddComponent<FOV>();
        fov.camera = fov.gameObject.AddComponent<Camera>();

        // TweenChainGUI: the cubes move up and back one after the other.
        Transform[] cubes = { new GameObject("Cube0").transform, new GameObject("Cube1").transform };
        cubes[1].position = new Vector3(5, 0, 0);
        new GameObject("Chain").AddComponent<TweenChainGUI>().cubes = cubes;

        // Scene: two runtime scenes are made; Backspace unloads the active one.
        new GameObject("Scene").AddComponent<Scene>();
        Driver.Step();
        Assert.Equal(0, combined.transform.childCount);
        Assert.Equal(mats, combined.GetComponent<MeshRenderer>().sharedMaterials);
        Near(new Vector3(11, 2, 1), Private<Vector3[]>(corners, "vertexs")[6]);
        Near(new Vector3(9, 0, -1), Private<Vector3[]>(corners, "vertexs")[0]);
        float v = 1000 * Mathf.Tan(30 * Mathf.PI / 180);
        Near(new Vector3(v * 1080 / 1920f, v, 1000), Private<Vector3[]>(fov, "far")[0], 0.1f);
        Assert.Equal(3, SceneManager.sceneCount);
        Driver.PressKey(KeyCode.Backspace);
        Driver.Step();
        Assert.Equal("Test1.unity", SceneManager.GetActiveScene().name);

        Driver.Wait(0.5f);
        Assert.True(cubes[0].position.y > 4, "cube 0 at " + cubes[0].position);
        Near(new Vector3(5, 0, 0), cubes[1].position);
        Driver.Wait(1f);
        Near(Vector3.zero, cubes[0].position);
        Assert.True(cubes[1].position.y > 4 && cubes[1].position.x > 5, "cube 1 at " + cubes[1].position);
        Driver.Wait(3f);
        Near(Vector3.zero, cubes[0].position);
        Near(new Vector3(5, 0, 0), cubes[1].position);
        // DragTest logs its pointer-up as an error on purpose; nothing else may.
        Assert.Equal(new[] { "OnPointerUp" }, Driver.Errors);
    }

    // The UI helpers: a pause dialog that fades in (FadeInAnimation), grows its button
    // (ButtonAnimation), freezes time once shown (PauseDlg), is told so by an animation event
    // (AnimatorControler); IgnoreUIEvent; the singletons.
    [Fact]
    public void UiHelpersAndSingletons()
    {
        Start();
        GameObject dlgGo = UiNode("Pause", S.CanvasTransform);
        PauseDlg dlg = dlgGo.AddComponent<PauseDlg>();
        FadeInAnimation fade = dlgGo.AddComponent<FadeInAnimation>();
        fade.type = FadeInAnimation.Type.ShowAndHide;
        dlg.showBeforeAnimation = fade;
        GameObject btnGo = UiNode("Resume", dlgGo.transform);
        Image img = btnGo.AddComponent<Image>();
        img.sprite = new Sprite { name = "normal" };
        btnGo.AddComponent<Button>();
        ButtonAnimation anim = btnGo.AddComponent<ButtonAnimation>();
        anim.selectSprite = new Sprite { name = "selected" };
        Driver.Step();
        Assert.Equal(0, btnGo.transform.localScale.y);

        dlg.show(null, null);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(img.raycastTarget);
        Driver.Wait(0.5f);
        Assert.Equal(1f, fade.Group.alpha);
        Assert.Equal(1f, btnGo.transform.localScale.y, 3);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(img.raycastTarget);

        Vector2 at = Driver.ScreenPoint(btnGo);
        Driver.PointerDown(btnGo, at);
        Driver.Wait(0.3f);
        Assert.Equal("selected", img.sprite.name);
        Near(Vector3.one * 1.2f, btnGo.transform.localScale);
        Driver.PointerUp(at);
        Assert.Equal("normal", img.sprite.name);

        dlg.hide();
        Assert.Equal(1f, Time.timeScale);
        Driver.Wait(0.5f);
        Assert.Equal(0.4f, fade.Group.alpha, 3);
        Assert.False(dlgGo.activeSelf);

        // AnimatorControler: Show plays the entry state at once and the normal state a second
        // later; the last entry animation tells its UI that showing is over.
        GameObject ctlGo = new GameObject("Animated");
        AnimatorControler ctl = ctlGo.AddComponent<AnimatorControler>();
        Driver.Step();
        ctl.Show();
        Driver.Step(2);
        Assert.Equal(1, ctlGo.GetComponent<Animator>().GetInteger("State"));
        Driver.Wait(1.1f);
        Assert.Equal(2, ctlGo.GetComponent<Animator>().GetInteger("State"));
        ctl.界面 = dlg;
        ctl.最后一个进场动画 = true;
        ctl.所有进场动画播放完毕();
        Assert.Equal(0f, Time.timeScale);
        Time.timeScale = 1;

        // IgnoreUIEvent: a button under it takes no touches.
        int clicks = 0;
        GameObject ignored = UiNode("Ignored", S.CanvasTransform);
        ignored.AddComponent<Image>();
        ignored.AddComponent<Button>().onClick.AddListener(() => clicks++);
        ignored.AddComponent<IgnoreUIEvent>();
        Driver.Tap(ignored);
        Assert.Equal(0, clicks);

        // MonoSingleton: one ResourcesManager, made on demand; StreamingAssetsLoad reports a file
        // it cannot load.
        ResourcesManager rm = ResourcesManager.GetInstance();
        Assert.NotNull(GameObject.Find("ResourcesManager"));
        rm.ClearBuffer();
        string present = Path.Combine(DataDir, "present.txt");
        File.WriteAllText(present, "x");
        StreamingAssetsLoad.GetInstance().LoadStreamingAssets(present);
        StreamingAssetsLoad.GetInstance().LoadStreamingAssets(Path.Combine(DataDir, "missing.png"));
        Driver.Step(2);
        Assert.Single(Driver.Errors);
        Assert.Contains("missing.png Load error", Driver.Errors[0]);
    }

    // Deck with several decks and with fewer suits (Spider-style packs).
    [Fact]
    public void DeckWithSeveralDecksAndSuits()
    {
        Start();
        // The cards as "value/suit", sorted; and a fresh pack order (pack by pack, suit by suit).
        Func<Deck, string> cards = d => string.Join(",", d.cardList.Select(c => c.getValue() + "/" + c.getSuit()).OrderBy(x => x));
        Func<int, int, IEnumerable<string>> packs = (n, suits) =>
            Enumerable.Range(0, n).SelectMany(p => Enumerable.Range(0, suits).SelectMany(s => Enumerable.Range(1, 13).Select(v => v + "/" + s)));
        Func<int, int, string> expected = (n, suits) => string.Join(",", packs(n, suits).OrderBy(x => x));

        Deck two = new Deck(1, 2);      // 2 suits: two packs of hearts and spades
        Assert.Equal(expected(2, 2), cards(two));
        Assert.Equal(two.cardList.Select(c => c.getValue() * 10 + c.getSuit()), two.getCardData().Select(c => c.value * 10 + c.suit));
        Deck one = new Deck(1, 1);      // 1 suit: four packs of one suit
        Assert.Equal(expected(4, 1), cards(one));
        Assert.Contains(Enumerable.Range(0, 20).Select(_ => new Deck(1)), d =>      // a card may stay in its place
            d.cardList.Take(52).Where((c, i) => c.getValue() == i % 13 + 1 && c.getSuit() == i / 13).Any());

        S.Game.cards = S.Cards.Concat(Enumerable.Range(0, 52).Select(i => UnityEngine.Object.Instantiate<Card>(S.CardPrefab))).ToArray();
        Deck full = new Deck(2);
        Assert.Equal(expected(2, 4), cards(full));
        Assert.NotEqual(packs(2, 4), full.cardList.Select(c => c.getValue() + "/" + c.getSuit()));     // shuffled
        int popped = 0;
        while (full.popCard() != null) popped++;
        Assert.Equal(104, popped);
        Assert.True(full.empty());
        Assert.Empty(Driver.Errors);
    }
}
