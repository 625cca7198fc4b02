// The scene's dialogs: each dialog object with the children its script finds, wired like the inspector would.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SolitaireHost
{
    public partial class SceneBuilder
    {
        /// <summary>
        /// Public handles to each dialog, so host code can reach them; at the end of BuildDialogs
        /// they are also handed to Game.
        /// </summary>
        public DailogDlg AutoCollectDlg;
        public AllCleared AllCleared;
        public WinDlg WinDlg;
        public NewRecordDlg NewRecordDlg;
        public GameOptionDlg GameOptionDlg;
        public StatisticsDlg StatisticsDlg;
        public HighScoreDlg HighScoreDlg;
        public SettingDlg SettingDlg;
        public ChangeModeDlg ChangeModeDlg;
        public SelectDlg CardBackDlg, CardFaceDlg, ThemeDlg, LanguageDlg;
        public HelpDlg HelpDlg;
        public DailyDlg DailyDlg;
        public TrophyRoomDlg TrophyRoomDlg;
        public DailyVictoryDlg DailyVictoryDlg;
        public RankListDlg RankListDlg;
        public DailyOptionDlg DailyOptionDlg;
        public DailyQuitDlg DailyQuitDlg;
        public NoValidMoveDlg NoValidMoveDlg;
        public InputNameDlg InputNameDlg;
        public EvaluateDlg EvaluateDlg;
        public GetNewCardDlg GetNewCardDlg;
        public QuitDlg QuitDlg;
        public PauseDlg PauseDlg;

        // A hidden dialog object; popups also get their background mask and a fade-in.
        T Dlg<T>(string name, Transform parent, string title = null) where T : Component
        {
            // The false leaves the dialog hidden until the game shows it.
            GameObject go = Node(name, parent, false);
            T d = go.AddComponent<T>();
            BasePopupUI p = d as BasePopupUI;
            if (p != null)
            {
                // The mask is created as the popup's first child, before the title and any
                // content. Commands.Reach relies on this order: the popup's own controls come
                // after its mask in drawing order and stay reachable.
                p.maskBg = Img("Mask", go.transform);
                // The mask starts hidden; only once it is active does Reach treat it as covering
                // what lies beneath.
                p.maskBg.gameObject.SetActive(false);
                p.showBeforeAnimation = go.AddComponent<FadeInAnimation>();
            }
            // The title is a plain label, so the state dump lists it first among the dialog's
            // texts.
            if (title != null) Label("Title", go.transform, title);
            return d;
        }

        // A button that grows in when its dialog shows (only on buttons that never hide).
        Button AnimBtn(string name, Transform parent, UnityAction onClick)
        {
            Button b = Btn(name, parent, onClick);
            // The animation component is added after the button exists, so the button is complete
            // before the component is attached.
            b.gameObject.AddComponent<ButtonAnimation>();
            return b;
        }

        // A toggle of a group like Unity's ToggleGroup (no switching off): turning one on turns the
        // others off first; turning the only one off while active turns it back on.
        Toggle Tab(string name, Transform parent, List<Toggle> group, UnityAction<bool> onChange)
        {
            // t is declared before the handler so the lambda can refer to its own toggle; the
            // handler runs only after Tgl has returned and t is assigned.
            Toggle t = null;
            t = Tgl(name, parent, on =>
            {
                if (on)
                {
                    // Turning B on while A is on switches A off first. A's own handler then finds
                    // B already on, so A's change to off reaches the dialog before B's change to
                    // on.
                    foreach (Toggle o in group) if (o != t && o.isOn) o.isOn = false;
                }
                else if (t.gameObject.activeInHierarchy && t.enabled && !group.Exists(o => o.isOn))
                {
                    // Turning it back on runs this handler again with on, which reports true; the
                    // return keeps the dialog from ever receiving the off.
                    t.isOn = true;
                    return;
                }
                onChange(on);
            });
            // The toggle joins the group after it is created, so the group lists its toggles in
            // creation order.
            group.Add(t);
            return t;
        }

        // A value text after its caption (so the shown texts read "Score | 120").
        Text Val(string name, Transform parent, string caption)
        {
            // The caption is created first so the caption and its value are next to each other in
            // hierarchy order and in the dump.
            Label(name + "Caption", parent, caption);
            return Label(name, parent);
        }

        Loaclize Loc(string name, Transform parent)
        {
            // Loaclize is added to a fresh label, so each localized text has a Text component of
            // its own.
            return Label(name, parent).gameObject.AddComponent<Loaclize>();
        }

        GameObject Hidden(GameObject go)
        {
            // Returns its argument so a hidden object can be created and assigned in one
            // expression.
            go.SetActive(false);
            return go;
        }

        void BuildDialogs(Transform canvas)
        {
            // Auto-collect: the button shown once every card is face up; Game.onClick switches on its name.
            AutoCollectDlg = Dlg<DailogDlg>("AutoCollectDlg", canvas);
            // The button's name is what Game.onClick switches on, so it must stay "AutoCollect".
            GameButton("AutoCollect", AutoCollectDlg.transform);

            // Cleared screen after the celebration.
            AllCleared = Dlg<AllCleared>("AllCleared", canvas, "Cleared!");

            // Win.
            WinDlg = Dlg<WinDlg>("WinDlg", canvas, "You win!");
            Transform t = WinDlg.transform;
            // Val returns the value text, so the dialog writes into the value and the caption
            // stays fixed.
            WinDlg.scoreText = Val("Score", t, "Score");
            WinDlg.movesText = Val("Moves", t, "Moves");
            AnimBtn("StartNewGame", t, WinDlg.onStartNewGame);
            AnimBtn("Share", t, WinDlg.onShare);
            AnimBtn("Close", t, WinDlg.onClose);

            // New record.
            NewRecordDlg = Dlg<NewRecordDlg>("NewRecordDlg", canvas, "New record!");
            t = NewRecordDlg.transform;
            NewRecordDlg.scoreText = Val("Score", t, "Score");
            NewRecordDlg.movesText = Val("Moves", t, "Moves");
            NewRecordDlg.rankText = Val("Rank", t, "Rank");
            AnimBtn("StartNewGame", t, NewRecordDlg.onStartNewGame);
            AnimBtn("Record", t, NewRecordDlg.OnRecord);
            AnimBtn("Share", t, NewRecordDlg.onShare);
            AnimBtn("Close", t, NewRecordDlg.onClose);

            // Game options.
            GameOptionDlg = Dlg<GameOptionDlg>("GameOptionDlg", canvas, "Game");
            t = GameOptionDlg.transform;
            GameOptionDlg.tapTip = Label("TapTip", t, "Choose how to play").gameObject;
            // The Close object is kept as a GameObject, so the dialog can hide or show the button.
            GameOptionDlg.close = Btn("Close", t, GameOptionDlg.onClose).gameObject;
            Btn("StartNewGame", t, GameOptionDlg.onStartNewGame);
            Btn("RestartGame", t, GameOptionDlg.onRestartGame);
            GameOptionDlg.winningDeal = Btn("WinningDeal", t, GameOptionDlg.onWinningDeal);
            Btn("Statistics", t, GameOptionDlg.onStatistics);
            Btn("Scores", t, GameOptionDlg.onScores);

            // Statistics with its tabs and the reset confirmation.
            StatisticsDlg = Dlg<StatisticsDlg>("StatisticsDlg", canvas, "Statistics");
            StatisticsDlg s = StatisticsDlg;
            t = s.transform;
            List<Toggle> tabs = new List<Toggle>();
            s.overviewToggle = Tab("OverviewTab", t, tabs, s.onOverviewValueChange);
            s.deal1Toggle = Tab("Deal1Tab", t, tabs, s.onDeal1ValueChange);
            s.deal3Toggle = Tab("Deal3Tab", t, tabs, s.onDeal3ValueChange);
            s.gameWinText = Val("GamesWon", t, "Games won");
            s.winRateText = Val("WinRate", t, "Win rate");
            s.playText = Val("GamesPlayed", t, "Games played");
            s.fastestTimeText = Val("FastestTime", t, "Fastest time");
            s.fewestMoveText = Val("FewestMove", t, "Fewest moves");
            s.highScoreText = Val("BestScore", t, "High score");
            Btn("Reset", t, s.onReset);
            Btn("Share", t, s.onShare);
            Btn("Close", t, s.onClose);
            // The reset question is a child of the statistics dialog, so while it is shown its
            // mask covers the statistics buttons, and the dump lists it as a separate dialog.
            s.resetDlg = Dlg<DailogDlg>("ResetDlg", t, "Reset the statistics?");
            Btn("ResetYes", s.resetDlg.transform, s.onResetYes);
            Btn("ResetNo", s.resetDlg.transform, s.onResetNo);

            // High scores: 7 rows with "Score" and "Time".
            HighScoreDlg = Dlg<HighScoreDlg>("HighScoreDlg", canvas, "High scores");
            t = HighScoreDlg.transform;
            // The row array is sized from Global.RANK_COUNT, and each row holds a "Score" and a
            // "Time" label for the dialog to fill.
            HighScoreDlg.rankList = new Transform[Global.RANK_COUNT];
            for (int i = 0; i < Global.RANK_COUNT; i++)
            {
                Transform row = Node("Rank" + (i + 1), t).transform;
                Label("Score", row);
                Label("Time", row);
                HighScoreDlg.rankList[i] = row;
            }
            Btn("Share", t, HighScoreDlg.onShare);
            Btn("Close", t, HighScoreDlg.onClose);

            BuildSettingDlg(canvas);

            // Help with its four tabs.
            HelpDlg = Dlg<HelpDlg>("HelpDlg", canvas, "Help");
            t = HelpDlg.transform;
            tabs = new List<Toggle>();
            HelpDlg.rulesToggle = Tab("RulesTab", t, tabs, HelpDlg.onRulesValueChange);
            HelpDlg.scoringToggle = Tab("ScoringTab", t, tabs, HelpDlg.onScoringValueChange);
            HelpDlg.gameToggle = Tab("GameTab", t, tabs, HelpDlg.onGameValueChange);
            HelpDlg.dailyToggle = Tab("DailyTab", t, tabs, HelpDlg.onDailyValueChange);
            HelpDlg.local = Label("HelpText", t);
            Btn("Close", t, HelpDlg.onClose);

            BuildDailyDlg(canvas);

            // Trophy room: one tile per month from the start month.
            TrophyRoomDlg = Dlg<TrophyRoomDlg>("TrophyRoomDlg", canvas, "Trophy room");
            t = TrophyRoomDlg.transform;
            TrophyRoomDlg.monthTxt = Loc("Month", t);
            TrophyRoomDlg.crown = Img("Crown", t);
            TrophyRoomDlg.content = Loc("Content", t);
            Transform tiles = Node("Trophies", t).transform;
            TrophyRoomDlg.items = new TrophyItem[12];
            // There are 12 tiles; each one's id is its index, 0 to 11.
            for (int i = 0; i < 12; i++) TrophyRoomDlg.items[i] = Trophy(i, tiles);
            Btn("Calendar", t, TrophyRoomDlg.OnDaily);
            Btn("Close", t, TrophyRoomDlg.OnClose);

            // Daily victory.
            DailyVictoryDlg = Dlg<DailyVictoryDlg>("DailyVictoryDlg", canvas, "Challenge solved!");
            DailyVictoryDlg v = DailyVictoryDlg;
            t = v.transform;
            v.dateTxt = Label("Date", t);
            v.scoreTxt = Val("Score", t, "Score");
            v.bestScoreTxt = Val("BestScore", t, "Best score");
            v.movesTxt = Val("Moves", t, "Moves");
            v.bestMovesTxt = Val("BestMoves", t, "Best moves");
            v.timeTxt = Val("Time", t, "Time");
            v.bestTimeTxt = Val("BestTime", t, "Best time");
            Btn("RePlay", t, v.OnRePlay);
            Btn("Ranking", t, v.OnRanking);
            Btn("Share", t, v.OnShare);
            Btn("Close", t, v.OnClose);

            // Rank list: three tabs, 20 rows, the player's own row.
            RankListDlg = Dlg<RankListDlg>("RankListDlg", canvas, "Rankings");
            RankListDlg r = RankListDlg;
            t = r.transform;
            r.dateTxt = Label("Date", t);
            tabs = new List<Toggle>();
            r.highScoreTg = Tab("HighScoreTab", t, tabs, r.OnHighScoreChange);
            r.firstGameTg = Tab("FirstGameTab", t, tabs, r.OnFirstGameChange);
            r.fewestMovesTg = Tab("FewestMovesTab", t, tabs, r.OnFewsetMovesChange);
            r.score = Loc("Column", t);
            // The list rows are placed under the scroll view's "Content" node.
            r.scoll = Node("Scroll", t).AddComponent<ScrollRect>();
            Transform list = Node("Content", r.scoll.transform).transform;
            // Both arrays are indexed by row, so namesTxt[i] and scoresTxt[i] belong to the same
            // entry.
            r.namesTxt = new Text[20];
            r.scoresTxt = new Text[20];
            for (int i = 0; i < 20; i++)
            {
                Transform row = Node("Row" + (i + 1), list).transform;
                r.namesTxt[i] = Label("Name", row);
                r.scoresTxt[i] = Label("Score", row);
            }
            r.myScoresGo = Node("MyScore", t);
            r.myScoreTxt = Val("Score", r.myScoresGo.transform, "My score");
            r.myMovesGo = Node("MyMoves", t);
            r.myMovesTxt = Val("Moves", r.myMovesGo.transform, "My moves");
            r.myTimeTxt = Val("MyTime", t, "My time");
            r.bestTimeTxt = Val("BestTime", t, "Best time");
            // Loading starts hidden; the dialog shows it while it waits.
            r.Loading = Hidden(Label("Loading", t, "Loading...").gameObject);
            Btn("RePlay", t, r.OnRePlay);
            Btn("Close", t, r.OnClose);

            // Daily options (the bottom "Game" button during a daily game) and the quit-daily question.
            DailyOptionDlg = Dlg<DailyOptionDlg>("DailyOptionDlg", canvas, "Daily challenge");
            t = DailyOptionDlg.transform;
            AnimBtn("PlayAgain", t, DailyOptionDlg.OnPlayAgain);
            AnimBtn("Resume", t, DailyOptionDlg.OnResume);
            AnimBtn("Exit", t, DailyOptionDlg.OnEixt);
            AnimBtn("Close", t, DailyOptionDlg.OnClose);

            DailyQuitDlg = Dlg<DailyQuitDlg>("DailyQuitDlg", canvas, "Leave the daily challenge?");
            Btn("Exit", DailyQuitDlg.transform, DailyQuitDlg.OnExit);
            Btn("Resume", DailyQuitDlg.transform, DailyQuitDlg.OnRusume);

            // No valid move.
            NoValidMoveDlg = Dlg<NoValidMoveDlg>("NoValidMoveDlg", canvas, "No more moves");
            t = NoValidMoveDlg.transform;
            AnimBtn("Replay", t, NoValidMoveDlg.OnReplay);
            AnimBtn("NewGame", t, NoValidMoveDlg.OnNewGame);
            AnimBtn("Winning", t, NoValidMoveDlg.OnWinning);
            AnimBtn("Close", t, NoValidMoveDlg.OnClose);
            // This switch is a single toggle outside any tab group, so it can be turned off
            // freely.
            NoValidMoveDlg.noNoticeTg = Tgl("NoNotice", t, NoValidMoveDlg.OnToggleChange);

            // Player name.
            InputNameDlg = Dlg<InputNameDlg>("InputNameDlg", canvas, "Your name");
            t = InputNameDlg.transform;
            // This InputField is what the "type" command writes into, found by the name "Input".
            InputNameDlg.input = Node("Input", t).AddComponent<InputField>();
            InputNameDlg.tip = Hidden(Label("Tip", t, "This name is taken").gameObject);
            InputNameDlg.loading = Hidden(Label("Loading", t, "Loading...").gameObject);
            AnimBtn("Enter", t, InputNameDlg.OnInputNameEnter);
            AnimBtn("Close", t, InputNameDlg.OnClose);

            // Rating prompt.
            EvaluateDlg = Dlg<EvaluateDlg>("EvaluateDlg", canvas, "Rate us");
            AnimBtn("Go", EvaluateDlg.transform, EvaluateDlg.OnGo);
            AnimBtn("Close", EvaluateDlg.transform, EvaluateDlg.OnClose);

            // New card back for sharing: the last card back, the one the chooser hides until a share.
            GetNewCardDlg = Dlg<GetNewCardDlg>("GetNewCardDlg", canvas, "A new card back!");
            // The id and the picture both take the last card back, the same one whose chooser item
            // is hidden in BuildSettingDlg.
            GetNewCardDlg.cardbackId = CardBackCount - 1;
            Img("CardBack", GetNewCardDlg.transform, Game.cardBackSprites[CardBackCount - 1]);
            Btn("Use", GetNewCardDlg.transform, GetNewCardDlg.OnUse);
            Btn("Close", GetNewCardDlg.transform, GetNewCardDlg.OnClose);

            // Quit.
            QuitDlg = Dlg<QuitDlg>("QuitDlg", canvas, "Quit the game?");
            Btn("OK", QuitDlg.transform, QuitDlg.OnOK);
            Btn("No", QuitDlg.transform, QuitDlg.OnNo);

            // Pause (shown and hidden by callers only).
            PauseDlg = Dlg<PauseDlg>("PauseDlg", canvas, "Paused");

            // The game receives its dialog references only here, after every dialog has been
            // built; the settings and daily dialogs come from the helper builders called above.
            Game.autoCollectDlg = AutoCollectDlg;
            Game.allDlg = AllCleared;
            Game.winDlg = WinDlg;
            Game.gameOptionDlg = GameOptionDlg;
            Game.settingDlg = SettingDlg;
            Game.helpDlg = HelpDlg;
            Game.statisticsDlg = StatisticsDlg;
            Game.highScoreDlg = HighScoreDlg;
            Game.newRecordDlg = NewRecordDlg;
            Game.dailyDlg = DailyDlg;
            Game.trophyroom = TrophyRoomDlg;
            Game.dailyQuitDlg = DailyQuitDlg;
            Game.dailyOptionDlg = DailyOptionDlg;
            Game.dailyVictoryDlg = DailyVictoryDlg;
            Game.rankListDlg = RankListDlg;
            Game.noValidDlg = NoValidMoveDlg;
            Game.inputNameDlg = InputNameDlg;
            Game.getNewCardDlg = GetNewCardDlg;
            Game.quitDlg = QuitDlg;
            Game.evaluateDlg = EvaluateDlg;
        }

        // Settings: each switch row is a button holding "On"/"Off" (and "Lock"); the choosers and the
        // change-mode question are its children.
        void BuildSettingDlg(Transform canvas)
        {
            SettingDlg s = SettingDlg = Dlg<SettingDlg>("SettingDlg", canvas, "Settings");
            Transform t = s.transform;
            // Each switch row is a button whose On, Off and optional Lock labels the settings
            // dialog can show or hide.
            Transform Row(string name, UnityAction onClick, bool lockable, string caption)
            {
                Transform row = Btn(name, t, onClick).transform;
                Label("Caption", row, caption);
                Label("On", row, "on");
                Label("Off", row, "off");
                if (lockable) Label("Lock", row, "locked");
                return row;
            }
            // Takes whatever Game.bottomPanel holds at this moment, so the bottom panel has to be
            // assigned before the dialogs are built.
            s.bottom = Game.bottomPanel;
            s.soundPanel = Row("Sound", s.onSound, false, "Sound");
            s.musicPanel = Row("Music", s.onMusic, false, "Music");
            s.deal3Panel = Row("3Cards", s.on3Cards, false, "Draw 3");
            s.allWinningPanel = Row("AllWinning", s.onAllWinning, true, "Always winnable");
            s.vegasPanel = Row("VegasMode", s.onVegasMode, true, "Vegas scoring");
            s.vegasCumulationPanel = Row("VegasCumulation", s.OnVegasCumulation, true, "Vegas cumulative");
            s.leftHandedPanel = Row("LeftHanded", s.onLeftHanded, false, "Left-handed");
            s.autoPromptPanel = Row("AutoPrompt", s.OnAutoPrompt, false, "Auto hint");
            s.dailyPushPanel = Row("DailyPush", s.OnDailyPush, false, "Daily reminder");
            s.gameStatePanel = Row("GameState", s.OnGameState, true, "Show game mode");
            s.cardBackPanel = Btn("CardBack", t, s.onCardBack).transform;
            Label("Caption", s.cardBackPanel, "Card back");
            Img("CardBack", s.cardBackPanel);
            s.cardFacePanel = Btn("CardFace", t, s.onCardFace).transform;
            Label("Caption", s.cardFacePanel, "Card face");
            s.cardFaces = new GameObject[CardFaceCount];
            // Creates one preview image per card face, indexed like the face ids.
            for (int i = 0; i < CardFaceCount; i++) s.cardFaces[i] = Img("Preview" + i, s.cardFacePanel, Spr("CardFace" + i)).gameObject;
            s.themePanel = Btn("Theme", t, s.onTheme).transform;
            Label("Caption", s.themePanel, "Theme");
            Img("Theme", s.themePanel);
            s.languagePanel = Btn("Language", t, s.onLanguage).transform;
            Label("Text", s.languagePanel);
            Btn("Help", t, s.onHelp);
            Btn("Exit", t, s.onExit);
            Btn("Contact", t, s.onContact);
            Btn("Share", t, s.onShare);
            Btn("Close", t, s.onClose);

            // The change-mode question is a child of the settings dialog, and its two buttons call
            // the settings dialog's handlers rather than its own.
            ChangeModeDlg = s.changeModeDlg = Dlg<ChangeModeDlg>("ChangeModeDlg", t, "Change the scoring");
            Transform c = ChangeModeDlg.transform;
            ChangeModeDlg.change2Standard = Label("ToStandard", c, "Switch to standard scoring").gameObject;
            ChangeModeDlg.change2Vegas = Label("ToVegas", c, "Switch to Vegas scoring").gameObject;
            Btn("StartNewGame", c, s.onStartNewGame);
            Btn("ResumeGame", c, s.onResumeGame);

            CardBackDlg = s.cardBackDlg = Chooser("CardBackDlg", "Card back", t, SelectDlg.Type.CardBack, CardBackCount, i => "CardBack" + i);
            // Hides the last card back in the chooser; the only way to get it is the share
            // dialog's Use button.
            CardBackDlg.items[CardBackCount - 1].gameObject.SetActive(false);
            CardFaceDlg = s.cardFaceDlg = Chooser("CardFaceDlg", "Card face", t, SelectDlg.Type.CardFace, CardFaceCount, i => "CardFace" + i);
            ThemeDlg = s.themeDlg = Chooser("ThemeDlg", "Theme", t, SelectDlg.Type.Theme, ThemeCount, i => "Theme" + i);
            // The language items take their names, and their sprite names, from
            // Localization.knownLanguages, so the item index is the language's position in that
            // list.
            LanguageDlg = s.languageDlg = Chooser("LanguageDlg", "Language", t, SelectDlg.Type.Language, Localization.knownLanguages.Length, i => Localization.knownLanguages[i]);
        }

        // A chooser: one ToggleItem per choice (item index = id) in a scroll list, and Cancel.
        SelectDlg Chooser(string name, string title, Transform parent, SelectDlg.Type type, int count, System.Func<int, string> itemName)
        {
            SelectDlg d = Dlg<SelectDlg>(name, parent, title);
            d.curtype = type;
            d.scollRect = Node("Scroll", d.transform).AddComponent<ScrollRect>();
            Transform content = Node("Content", d.scollRect.transform).transform;
            List<Toggle> group = new List<Toggle>();
            d.items = new ToggleItem[count];
            for (int i = 0; i < count; i++)
            {
                ToggleItem item = null;
                // The handler refers to item, which is assigned just below; it is only called on a
                // value change, after item is set.
                Toggle tg = Tab(itemName(i), content, group, on => item.onValueChange(on));
                // Each toggle's Image gets the sprite named like the item.
                tg.GetComponent<Image>().sprite = Spr(itemName(i));
                item = tg.gameObject.AddComponent<ToggleItem>();
                // The id equals the position in items, which is how the chooser ties a toggle to a
                // card back, face, theme or language.
                item.id = i;
                d.items[i] = item;
            }
            Btn("Cancel", d.transform, d.onCancle);
            return d;
        }

        // The daily calendar: 42 day cells (6 weeks), month arrows, the selected day, the start page,
        // help and how-to-earn pop-ups, trophy room and rank list.
        void BuildDailyDlg(Transform canvas)
        {
            DailyDlg d = DailyDlg = Dlg<DailyDlg>("DailyDlg", canvas, "Daily challenge");
            Transform t = d.transform;
            Btn("LeftArrow", t, d.OnLeftArrow);
            d.monthTxt = Loc("Month", t);
            Btn("RightArrow", t, d.OnRightArrow);
            Transform cells = Node("Days", t).transform;
            d.items = new DailyItem[42];
            // 42 cells, six weeks of seven days, filled so that each index is its cell.
            for (int i = 0; i < 42; i++) d.items[i] = DayCell(i, cells);
            d.curMonthTxt = Loc("CurMonth", t);
            d.curDayTxt = Label("CurDay", t);
            d.todayGo = Hidden(Label("Today", t, "Today").gameObject);
            d.content = Loc("Content", t);
            d.game = Btn("Play", t, d.OnGameClick).gameObject;
            // Replay starts hidden and calls the same handler as Play.
            d.restart = Hidden(Btn("Replay", t, d.OnGameClick).gameObject);
            d.rewardImg = Img("Reward", t);
            d.curmonth = Label("MonthCount", t);
            d.total = Label("Total", t);
            d.loading = Hidden(Label("Loading", t, "Loading...").gameObject);
            Btn("TrophyRoom", t, d.OnTrophyRoom);
            Btn("RankList", t, d.OnRankList);
            Btn("Help", t, d.OnHelp);
            Btn("HowToEarn", t, d.OnHowToEarn);
            Btn("Close", t, d.OnClose);

            // The start page, help and how-to-earn popups are children of the calendar, so while
            // one is shown its mask covers the calendar's buttons.
            d.startPage = Dlg<DailogDlg>("StartPage", t, "Today's challenge");
            Btn("StartPlay", d.startPage.transform, d.OnStartPlay);
            Btn("Start", d.startPage.transform, d.OnStart);
            d.helpPop = Dlg<DailogDlg>("HelpPop", t, "How the daily challenge works");
            Btn("Continue", d.helpPop.transform, d.OnContinue);
            DailogDlg earn = d.howToEarn = Dlg<DailogDlg>("HowToEarn", t, "Solve days to earn crowns and cups");
            // OK only hides this popup; it has no handler on the daily dialog.
            Btn("OK", earn.transform, () => earn.hide());
        }

        // A calendar cell: the children DailyItem finds; "Off" is itself the day text; the crowns (1 for a
        // past day, 2 for the same day) are texts so that `show` tells them.
        DailyItem DayCell(int i, Transform parent)
        {
            // The button is created without a handler; OnOnClick is attached once the DailyItem
            // exists.
            Button b = Btn("Cell" + i, parent, null);
            Transform c = b.transform;
            // The On, Select, Solved and SolveSelect nodes start hidden, and the item script shows
            // the one that fits the day's state.
            Label("Day", Node("On", c, false).transform);
            // "Off" is itself the day text and also starts hidden.
            Hidden(Label("Off", c).gameObject);
            Label("Day", Node("Select", c, false).transform);
            // The two crown labels are texts, so the state dump reports them.
            Transform solved = Node("Solved", c, false).transform;
            Label("A", solved, "crown1");
            Label("B", solved, "crown2");
            Transform both = Node("SolveSelect", c, false).transform;
            Label("C", both, "crown1");
            Label("D", both, "crown2");
            DailyItem item = b.gameObject.AddComponent<DailyItem>();
            b.onClick.AddListener(item.OnOnClick);
            return item;
        }

        // A trophy tile: background, the "Ing" part with crown and text, month name, selection bound.
        TrophyItem Trophy(int i, Transform parent)
        {
            // As with the day cells, the click listener is added after the item component exists.
            Button b = Btn("Trophy" + i, parent, null);
            TrophyItem item = b.gameObject.AddComponent<TrophyItem>();
            item.id = i;
            item.bg = b.GetComponent<Image>();
            // Loads four background sprites for the tile to choose from.
            item.bgs = Sprs("TrophyBg", 4);
            // The "Ing" part, with its crown and text, starts hidden.
            item.ing = Node("Ing", b.transform, false);
            item.crown = Img("Crown", item.ing.transform);
            item.content = Label("Content", item.ing.transform, "This month");
            item.monthTxt = Loc("Month", b.transform);
            // The selection bound starts hidden.
            item.bound = Hidden(Img("Bound", b.transform).gameObject);
            b.onClick.AddListener(item.OnClick);
            return item;
        }
    }
}
