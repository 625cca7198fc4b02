// The host's commands: input on the board and the dialogs, time, and the state printed as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SolitaireHost
{
    public class Commands
    {
        /// <summary>
        /// Help text printed by Program for "help" and by Run after an unknown command or bad
        /// arguments; the anchor numbers it lists are the indexes into s.Anchors that Anchor, Show
        /// and the hint line use.
        /// </summary>
        public const string Help =
            "commands:\n" +
            "  show                          the board, score, moves, time, hint and open dialogs\n" +
            "  tap <anchor> [<card index>]   tap a card (default: the top card, or the empty anchor)\n" +
            "  drag <anchor> <card index> <anchor>   drag a card (and the cards on it) onto an anchor\n" +
            "  click <name or path>          press a button or toggle of the open screens\n" +
            "  type <name or path> <text>    write into an input field\n" +
            "  key <KeyCode>                 press a key (e.g. key Escape)\n" +
            "  wait <seconds>                let time pass\n" +
            "  pause | resume                the app goes to / comes back from the background\n" +
            "  gui <label>                   press an on-screen debug button (AUTOPLAY, 30, 60, Auto_SendData)\n" +
            "  quit                          end the host (Escape with no dialog open saves and exits)\n" +
            "anchors: 0 stock, 1 waste, 2-5 foundations, 6-12 columns, 13 celebration";

        /// <summary>
        /// The scene every command acts on and every state dump reads from; it is set once in the
        /// constructor.
        /// </summary>
        readonly SceneBuilder s;
        /// <summary>
        /// Set by "pause" and cleared by "resume"; while it is true Settle returns at once, so no
        /// game time passes while the app is in the background.
        /// </summary>
        bool paused;

        public Commands(SceneBuilder scene)
        {
            s = scene;
        }

        /// <summary>
        /// Runs one command line and returns what to print (the state, or an error and help).
        /// </summary>
        public string Run(string line)
        {
            // Splits on spaces and tabs and drops empty words, so "tap  6" with two spaces gives
            // ["tap", "6"]; a blank line yields no words and returns null, and the caller then
            // prints nothing.
            string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return null;
            try
            {
                // Only the command word is lower-cased; the names and texts given to click, type
                // and gui keep their case because they are taken from the raw line.
                switch (w[0].ToLowerInvariant())
                {
                    // "show" changes nothing and just falls through to the state dump at the end.
                    case "show":
                        break;
                    case "tap":
                        // A missing card index becomes -1, which Tap reads as the top card, or the
                        // anchor itself when it is empty; Settle runs next so the printed state
                        // shows the move after it has finished.
                        Tap(Int(w, 1), w.Length > 2 ? Int(w, 2) : -1);
                        Settle();
                        break;
                    case "drag":
                        Drag(Int(w, 1), Int(w, 2), Int(w, 3));
                        Settle();
                        break;
                    case "click":
                        // Rest keeps the inner spaces, so names that contain spaces still match.
                        Click(Rest(line, 1));
                        Settle();
                        break;
                    case "type":
                        // A missing path becomes "", which Find only matches on an object with an
                        // empty name; typing steps a single frame and does not wait for the game
                        // to settle.
                        Type(w.Length > 1 ? w[1] : "", Rest(line, 2));
                        Driver.Step();
                        break;
                    case "key":
                        KeyCode key;
                        // The key name is matched without regard to case against
                        // UnityEngine.KeyCode, so both "escape" and "Escape" work.
                        if (w.Length < 2 || !Enum.TryParse(w[1], true, out key)) throw Bad(line);
                        Driver.PressKey(key);
                        // One frame is stepped after the press before Settle begins.
                        Driver.Step();
                        Settle();
                        break;
                    case "wait":
                        float seconds;
                        if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) throw Bad(line);
                        // Plain waiting does not call Settle; the game simply runs for the
                        // requested time.
                        Driver.Wait(seconds);
                        break;
                    case "pause":
                        paused = true;
                        // The flag is set before the driver is told, so any Settle reached during
                        // the pause already sees it.
                        Driver.Pause(true);
                        break;
                    case "resume":
                        paused = false;
                        Driver.Pause(false);
                        // One frame runs after coming back, so the game can react to the resume
                        // before the state is printed.
                        Driver.Step();
                        break;
                    case "gui":
                        Driver.ClickGui(Rest(line, 1));
                        Driver.Step();
                        Settle();
                        break;
                    default:
                        // An unknown command prints the help instead of the board.
                        return "unknown command: " + w[0] + "\n" + Help;
                }
            }
            catch (CommandError e)
            {
                // A covered error means the command was valid but a popup mask swallowed it, so
                // the line, the reason and the unchanged state are printed; any other CommandError
                // is bad input and is followed by the help.
                return e.Covered ? line.Trim() + ": " + e.Message + "\n" + Show(s) : e.Message + "\n" + Help;
            }
            catch (Exception e)
            {
                // An exception of the game's own code, reported as the engine reports a script's.
                Debug.LogError(e);
            }
            // Also reached after a logged game exception, so the state is printed even when the
            // game's code failed.
            return Show(s);
        }

        /// <summary>
        /// Carries the message Run prints; Covered marks input that a popup blocked, as opposed to
        /// a wrong argument.
        /// </summary>
        class CommandError : Exception
        {
            public readonly bool Covered;
            public CommandError(string message, bool covered = false) : base(message) { Covered = covered; }
        }

        static CommandError Bad(string line)
        {
            // The message repeats the whole trimmed line so the user can see which arguments were
            // rejected.
            return new CommandError("bad arguments: " + line.Trim());
        }

        static int Int(string[] w, int i)
        {
            int v;
            // A missing word or a non-integer both throw; for example "tap x" gives "bad
            // arguments: tap x". Parsing uses the invariant culture, so the result does not depend
            // on the machine's locale.
            if (i >= w.Length || !int.TryParse(w[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) throw Bad(string.Join(" ", w));
            return v;
        }

        /// <summary>The line from its n-th word on.</summary>
        static string Rest(string line, int n)
        {
            // Each pass cuts off one leading word and the whitespace after it; Rest("type  Input
            // my name", 2) gives "Input  my name" and then "my name". When there are fewer words
            // than n, the result is "".
            string rest = line.Trim();
            for (int i = 0; i < n; i++)
            {
                int sp = rest.IndexOfAny(new[] { ' ', '\t' });
                rest = sp < 0 ? "" : rest.Substring(sp + 1).TrimStart();
            }
            return rest;
        }

        /// <summary>
        /// Lets the game run until cards stop moving, dialogs have shown and input is accepted again
        /// (at most a few seconds); time stands still while the app is in the background.
        /// </summary>
        public void Settle()
        {
            // Returning early while paused keeps the next command from advancing time in the
            // background.
            if (paused) return;
            // The first 0.3 s lets the animations the command just started begin, so Idle does not
            // report idle before they start.
            Driver.Wait(0.3f);
            // Steps at most 360 frames and stops early if the game quits; after that it returns
            // even when the game is still busy.
            for (int i = 0; i < 6 * 60 && !Driver.HasQuit; i++)
            {
                if (Idle(s)) return;
                Driver.Step();
            }
        }

        static bool Idle(SceneBuilder s)
        {
            Game.GameState st = s.Game.getCurState();
            // Any game state other than None or Win means the game is still handling a move.
            if (st != Game.GameState.None && st != Game.GameState.Win) return false;
            if (s.BottomPanel.enabled) return false;     // still sliding
            if (s.CanvasTransform.GetComponentInChildren<iTween>() != null) return false;     // a dialog still animating
            // A card still flying to an anchor, or a card shaking after a refused move, counts as
            // busy.
            foreach (CardAnchor a in s.Anchors)
                if (a.IsMoving || a.isShakingCard()) return false;
            return true;
        }

        CardAnchor Anchor(int i)
        {
            // Rejects indexes outside the anchor array; the "0-13" in the message is fixed text
            // and is not computed from the array's length.
            if (i < 0 || i >= s.Anchors.Length) throw new CommandError("no anchor " + i + " (0-13)");
            return s.Anchors[i];
        }

        Card CardAt(CardAnchor a, int idx)
        {
            List<Card> cards = a.getAllCards();
            int n = a.getCardCount();
            // A negative index picks the top card: with 3 cards, -1 becomes 2. On an empty anchor
            // it becomes -1, which the next check still rejects.
            if (idx < 0) idx = n - 1;
            if (idx < 0 || idx >= n) throw new CommandError("anchor " + Array.IndexOf(s.Anchors, a) + " has no card " + idx);
            return cards[idx];
        }

        void Tap(int anchor, int idx)
        {
            CardAnchor a = Anchor(anchor);
            // The anchor itself is tapped only when it is empty and no index was given; an
            // explicit index on an empty anchor throws in CardAt.
            GameObject target = a.getCardCount() == 0 && idx < 0 ? a.gameObject : CardAt(a, idx).gameObject;
            // Reach throws before the tap when a popup covers the target, so blocked input never
            // reaches the game.
            Reach(target);
            Driver.Tap(target);
        }

        void Drag(int from, int idx, int to)
        {
            // The chosen card is the grabbed one; the cards lying on it move with it as the game
            // decides.
            Card c = CardAt(Anchor(from), idx);
            CardAnchor t = Anchor(to);
            // Dropped where the target's top card lies, or on the empty anchor.
            GameObject over = t.getCardCount() > 0 ? CardAt(t, -1).gameObject : t.gameObject;
            // Only the grabbed card is checked for cover; the drop point is not.
            Reach(c.gameObject);
            Driver.Drag(c.gameObject, Driver.ScreenPoint(over), over);
        }

        void Click(string path)
        {
            // Matches anything pressable (a Selectable such as a Button or Toggle, or a plain
            // click handler); when several objects match, Find returns the one drawn last.
            GameObject go = Find(s, path, g => g.GetComponent<Selectable>() != null || g.GetComponent<IPointerClickHandler>() != null);
            if (go == null) throw new CommandError("no button or toggle '" + path + "' on screen");
            Reach(go);
            Driver.Tap(go);
        }

        /// <summary>
        /// A shown popup's mask takes the pointer from everything drawn beneath it (hierarchy order
        /// is drawing order); the popup's own content and what is drawn above it stay reachable.
        /// </summary>
        void Reach(GameObject target)
        {
            // Walk visits objects in drawing order. Once the target has been passed, any active
            // popup mask met later lies above it. A popup's mask is its first child (see Dlg), so
            // the popup's own mask comes before its content and does not cover it. Inactive masks
            // are skipped by Walk, and when several masks cover the target, the last one found is
            // named.
            string cover = null;
            bool above = false;
            Walk(s.CanvasTransform, "", (t, p) =>
            {
                BasePopupUI popup = t.parent.GetComponent<BasePopupUI>();
                if (t.gameObject == target) above = true;
                else if (above && popup != null && popup.maskBg != null && popup.maskBg.transform == t) cover = popup.name;
            });
            if (cover != null) throw new CommandError(target.name + " is covered by " + cover + ", nothing happens", true);
        }

        void Type(string path, string text)
        {
            GameObject go = Find(s, path, g => g.GetComponent<InputField>() != null);
            if (go == null) throw new CommandError("no input field '" + path + "' on screen");
            // Sets the field's text directly, without input events and without a cover check.
            go.GetComponent<InputField>().text = text;
        }

        /// <summary>
        /// The active object under the canvas whose name, or path ending, is <paramref name="path"/>
        /// and that passes the test; when several do, the last in hierarchy order (drawn on top).
        /// </summary>
        public static GameObject Find(SceneBuilder s, string path, Func<GameObject, bool> test)
        {
            GameObject found = null;
            Walk(s.CanvasTransform, "", (t, p) =>
            {
                // p is the path below the canvas, such as "SettingDlg/Close". Comparison is
                // ordinal, and the "/" prefix keeps "Close" from matching "XClose". Each later
                // match overwrites found, so the last one in drawing order wins.
                if ((p == path || p.EndsWith("/" + path, StringComparison.Ordinal)) && test(t.gameObject))
                    found = t.gameObject;
            });
            return found;
        }

        static void Walk(Transform t, string prefix, Action<Transform, string> visit)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                // An object inactive by its own flag is skipped together with its whole subtree.
                if (!c.gameObject.activeSelf) continue;
                // The canvas itself is not part of the path; names are joined with "/".
                string p = prefix.Length == 0 ? c.name : prefix + "/" + c.name;
                // Visits a node before its children (pre-order), which matches Unity's drawing
                // order for UI.
                visit(c, p);
                Walk(c, p, visit);
            }
        }

        // ---- the state as text ----

        static readonly string[] Kinds = { "stock", "waste", "foundation", "foundation", "foundation", "foundation",
            "column", "column", "column", "column", "column", "column", "column", "celebration" };

        public static string CardName(Card c)
        {
            // Face-down cards print as "##" so the dump does not reveal them.
            if (c.getHidden()) return "##";
            string v;
            switch (c.getValue())
            {
                case Card.ACE: v = "A"; break;
                case Card.JACK: v = "J"; break;
                case Card.QUEEN: v = "Q"; break;
                case Card.KING: v = "K"; break;
                // Values other than the four named constants print as their number.
                default: v = c.getValue().ToString(CultureInfo.InvariantCulture); break;
            }
            // The suit is an index into "hsdc"; suit 2 prints as 'd'.
            return v + "hsdc"[c.getSuit()];
        }

        /// <summary>
        /// The board (each anchor with its cards, face down as ##), the stock count and deals
        /// left, score, moves, time, the hint, every open dialog with its texts, buttons, toggles
        /// and input fields, and the on-screen debug buttons.
        /// </summary>
        public static string Show(SceneBuilder s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Anchors.Length; i++)
            {
                CardAnchor a = s.Anchors[i];
                int n = a.getCardCount();
                // The anchor numbered Rules.SolitaireRules.ANCHOR_COUNT is left out while it is
                // empty.
                if (i == Rules.SolitaireRules.ANCHOR_COUNT && n == 0) continue;
                // Gives a fixed-width label, for example " 6 column    : ## 5h", so the columns
                // line up.
                b.Append(i.ToString().PadLeft(2)).Append(' ').Append(Kinds[i].PadRight(10)).Append(':');
                if (i == 0)
                {
                    // The stock prints only a count, since its cards are face down.
                    b.Append(' ').Append(n).Append(" face down, deals left: ").Append(DealsLeft(s));
                }
                else
                {
                    List<Card> cards = a.getAllCards();
                    for (int j = 0; j < n; j++) b.Append(' ').Append(CardName(cards[j]));
                }
                b.Append('\n');
            }
            // Score, moves and time are copied from the on-screen texts, so they read exactly as
            // the player sees them.
            b.Append("score ").Append(s.ScoreText.text).Append("  moves ").Append(s.MoveText.text)
             .Append("  time ").Append(s.TimerText.text);
            string mode = s.BottomPanel.gameMode.Text.text;
            if (!string.IsNullOrEmpty(mode)) b.Append("  mode ").Append(mode);
            b.Append('\n');

            SmartMovePrompt p = s.Prompt;
            // A hint that points at the stock names only the action: anchor 0 as the source means
            // drawing, any other source means turning the waste back.
            if (p.pointingStock && p.promptFrom != null)
                b.Append("hint: ").Append(p.promptFrom == s.Anchors[0] ? "draw from the stock" : "turn the waste back").Append('\n');
            else if (p.promptFrom != null && p.promptTo != null)
            {
                // Otherwise the hint prints as "from -> to" anchor numbers, with the card's name
                // when the hint's index lies within the source anchor.
                b.Append("hint: ").Append(Array.IndexOf(s.Anchors, p.promptFrom)).Append(" -> ").Append(Array.IndexOf(s.Anchors, p.promptTo));
                List<Card> cards = p.promptFrom.getAllCards();
                // An index outside the source anchor prints the anchors without a card name.
                if (p.promptCardIdx >= 0 && p.promptCardIdx < p.promptFrom.getCardCount())
                    b.Append(" (").Append(CardName(cards[p.promptCardIdx])).Append(')');
                b.Append('\n');
            }

            Walk(s.CanvasTransform, "", (t, path) =>
            {
                // Every active dialog except the bottom bar gets its own block; dialogs nested in
                // others are reached by the walk too, and Collect leaves them out of their
                // parent's block.
                if (t.GetComponent<BaseUI>() != null && t.GetComponent<BottomPanel>() == null && t.gameObject.activeInHierarchy)
                    ShowDialog(b, t);
                else if (t.GetComponent<AllCleared>() != null && t.gameObject.activeInHierarchy)
                    b.Append("[").Append(t.name).Append("]\n");
            });

            // The bottom bar (and the tab that hides it).
            List<string> bar = new List<string>();
            if (s.BottomPanel.gameObject.activeInHierarchy)
                foreach (Button btn in s.BottomPanel.GetComponentsInChildren<Button>()) bar.Add(ButtonName(btn));
            // The tab that brings the bar back is listed even while the bar itself is inactive.
            if (s.GameButtons["ShowBottom"].gameObject.activeInHierarchy) bar.Add("ShowBottom");
            b.Append("bar: ").Append(string.Join(", ", bar));
            // The bar counts as hidden when it sits within 1 unit of its hide position (squared
            // distance below 1).
            if ((SceneBuilder.RT(s.BottomPanel).anchoredPosition - s.BottomPanel.hidePos).sqrMagnitude < 1) b.Append(" (bar hidden)");
            b.Append('\n');
            IReadOnlyList<string> gui = Driver.GuiLabels;
            // The line is printed only while the driver reports at least one on-screen debug
            // button.
            if (gui != null && gui.Count > 0)
            {
                b.Append("gui:");
                foreach (string l in gui) b.Append(" [").Append(l).Append(']');
                b.Append('\n');
            }
            return b.ToString();
        }

        static string ButtonName(Button btn)
        {
            // A button that cannot be pressed gets "(off)" so the dump shows it is disabled.
            return btn.interactable ? btn.name : btn.name + "(off)";
        }

        static string DealsLeft(SceneBuilder s)
        {
            DealFromAnchor d = s.Stock;
            // Without the Vegas panel there is no limit on deals; when the out-of-flips object is
            // shown its text replaces the number.
            if (!d.vegasPanel.activeInHierarchy) return "unlimited";
            if (d.vegasOutFlips.activeSelf) return d.vegasOutFlips.GetComponent<Text>().text;
            return d.vegasDealsLeftNum.text;
        }

        /// <summary>One open dialog: its texts, buttons, toggles and inputs (nested dialogs apart).</summary>
        static void ShowDialog(StringBuilder b, Transform dlg)
        {
            // One list per kind of control, filled by a single recursive pass so each list keeps
            // drawing order.
            List<string> texts = new List<string>(), buttons = new List<string>(), toggles = new List<string>(), inputs = new List<string>();
            // true marks the dialog itself as the root, so Collect does not take it for a nested
            // dialog and stop.
            Collect(dlg, true, texts, buttons, toggles, inputs);
            b.Append('[').Append(dlg.name).Append(']');
            if (texts.Count > 0) b.Append(" texts: ").Append(string.Join(" | ", texts));
            b.Append('\n');
            if (buttons.Count > 0) b.Append("   buttons: ").Append(string.Join(", ", buttons)).Append('\n');
            if (toggles.Count > 0) b.Append("   toggles: ").Append(string.Join(", ", toggles)).Append('\n');
            if (inputs.Count > 0) b.Append("   inputs: ").Append(string.Join(", ", inputs)).Append('\n');
        }

        static void Collect(Transform t, bool root, List<string> texts, List<string> buttons, List<string> toggles, List<string> inputs)
        {
            // Below the root, a nested dialog or an inactive object ends the descent for its whole
            // subtree.
            if (!root && (t.GetComponent<BaseUI>() != null || !t.gameObject.activeSelf)) return;
            Text text = t.GetComponent<Text>();
            // Texts inside an input field are skipped because the field is already listed with its
            // value; line breaks become " / " so each dialog stays on one line.
            if (text != null && !string.IsNullOrEmpty(text.text) && t.GetComponentInParent<InputField>() == null)
                texts.Add(text.text.Replace("\n", " / "));
            Button btn = t.GetComponent<Button>();
            if (btn != null) buttons.Add(ButtonName(btn));
            Toggle tg = t.GetComponent<Toggle>();
            if (tg != null) toggles.Add(t.name + "=" + (tg.isOn ? "on" : "off"));
            InputField input = t.GetComponent<InputField>();
            if (input != null) inputs.Add(t.name + "=\"" + input.text + "\"");
            // An object that only has a click handler is listed with the buttons under its name,
            // so "click" can be given that name.
            if (btn == null && tg == null && input == null && t.GetComponent<IPointerClickHandler>() != null)
                buttons.Add(t.name);
            // Children are visited in order, so the texts come out top to bottom.
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), false, texts, buttons, toggles, inputs);
        }
    }
}
