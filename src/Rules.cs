/*
 * Builds and runs the rules of a solitaire card game. Rules.createRules picks a concrete rule
 * object for a RuleType (only Solitaire has one), wires it to Game.instance's anchor array and
 * drag helper, then starts a saved, new, winning or daily deal. SolitaireRules treats the thirteen
 * anchors by index: 0 stock, 1 waste, 2 to 5 foundations, 6 to 12 tableau columns. Dealing,
 * auto-play and auto-collect run as chains of DelayInvoke callbacks, each step scheduling the
 * next. Draw-three, Vegas scoring and the redeal budget live in fields seeded from LocalDB, and
 * dealsLeft round-trips through the saved extra data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 规则类，此类包含游戏里规则的实现。
/// </summary>
public abstract class Rules
{
    /// <summary>
    /// 规则类型，当前不一定需要此枚举。
    /// </summary>
    public enum RuleType
    {
        Solitaire,
        Spider,
        FreeCell
    }

    /// <summary>
    /// Tag passed to deck.saveGameStartData so the saved start data is filed per rule type; set by
    /// setRuleType before init.
    /// </summary>
    protected RuleType ruleType;
    /// <summary>
    /// Set by setCardAnchors and overwritten by SolitaireRules.SetAnchorLimits; it must hold at
    /// least 13 anchors, as index 12 is the last column.
    /// </summary>
    public CardAnchor[] cardAnchors;
    /// <summary>
    /// Replaced on every new, loaded or daily deal; saveGameStartData and resetart dereference it,
    /// so an init path must run first.
    /// </summary>
    public Deck deck;
    /// <summary>
    /// Drag helper from Game.instance; smartMove reads its cards and dealCardWhenTapFrom clears it
    /// before dealing.
    /// </summary>
    protected MoveCard movingCard;
    protected string lastGameStartData = string.Empty;

    /// <summary>
    /// 设置每个CardAnchor的限制。
    /// </summary>
    protected abstract void SetAnchorLimits();

    /// <summary>
    /// 设置deal3和dealsLeft。
    /// </summary>
    protected abstract void SetDealLeft();

    /// <summary>
    /// 载入存储的游戏数据。
    /// </summary>
    /// <param name="savedData">Saved data.</param>
    protected abstract bool LoadSavedData(Game.AnchorData[] savedData);

    /// <summary>
    /// 各种规则不同，初始化。
    /// </summary>
    /// <param name="savedData">Saved data.</param>
    public abstract void init(Game.AnchorData[] savedData, bool winningDeal);

    /// <summary>
    /// 每日挑战初始化。
    /// </summary>
    public abstract void dialyInit(string id, Game.AnchorData[] savedData);

    /// <summary>
    /// 生成每日挑战数据。
    /// </summary>
    public abstract void createDaily(string id);

    /// <summary>
    /// 生成并保存一局每日挑战。
    /// </summary>
    /// <param name="id">Id.</param>
    public static void create(string id)
    {
        // Builds a throwaway SolitaireRules only to generate and store a daily deal; the anchors
        // are wired first because createDaily calls SetAnchorLimits, which configures them.
        Rules rules = new SolitaireRules();
        rules.setRuleType(RuleType.Solitaire);
        rules.setCardAnchors(Game.instance.solitaireCardAnchors);
        rules.setMovingCard(Game.instance.movingCard);
        rules.createDaily(id);
    }

    /// <summary>
    /// 按规则类型创建规则实例并初始化。
    /// </summary>
    public static Rules createRules(RuleType type, Game.AnchorData[] savedData, Game.GameMode mode, string id = "")
    {
        Rules rules = null;
        // Only RuleType.Solitaire has a case, so Spider or FreeCell leave rules null and the
        // method returns null without initialising anything; callers must check.
        switch (type)
        {
            case RuleType.Solitaire:
                rules = new SolitaireRules();
                break;
        }

        if (rules != null)
        {
            // Type, anchors and drag helper must be set before init or dialyInit, which deal into
            // cardAnchors right away.
            rules.setRuleType(type);
            rules.setCardAnchors(Game.instance.solitaireCardAnchors);
            rules.setMovingCard(Game.instance.movingCard);

            // Daily mode loads the deal for id; otherwise Winning mode passes true so init takes a
            // deck from getWinningSolitaire, and any other mode deals normally.
            if (mode == Game.GameMode.Daily)
            {
                rules.dialyInit(id, savedData);
            }
            else
            {
                rules.init(savedData, mode == Game.GameMode.Winning);
            }
        }

        return rules;
    }

    /// <summary>
    /// 设置规则类型。
    /// </summary>
    /// <param name="type">The rule type.</param>
    public void setRuleType(RuleType type)
    {
        ruleType = type;
    }

    /// <summary>
    /// 设置當局用到的卡槽。
    /// </summary>
    /// <param name="anchors">Anchors.</param>
    public void setCardAnchors(CardAnchor[] anchors)
    {
        cardAnchors = anchors;
    }

    /// <summary>
    /// 设置用于拖动的MoveCard实例。
    /// </summary>
    /// <param name="moveCard">Move card.</param>
    public void setMovingCard(MoveCard moveCard)
    {
        movingCard = moveCard;
    }

    /// <summary>
    /// 第一次点击DealFrom(揭牌底牌)时记数加一。
    /// </summary>
    public virtual void addDealCount()
    { }

    /// <summary>
    /// 获得额外数据，用于当前规则的扩展游戏数据。
    /// </summary>
    /// <returns>The extra data.</returns>
    public virtual string getExtraData()
    {
        // Base rules add nothing to the save; SolitaireRules returns dealsLeft here and parses it
        // back in LoadSavedData.
        return string.Empty;
    }

    /// <summary>
    /// 保存开局牌堆数据。
    /// </summary>
    public void saveGameStartData()
    {
        // Throws if no deal has created deck yet; the rule type picks which stored start data is
        // written.
        deck.saveGameStartData(ruleType);
    }

    /// <summary>
    /// 重置当前局，重新开始。
    /// </summary>
    public virtual void resetart()
    { }

    /// <summary>
    /// 自动收牌。
    /// </summary>
    public virtual void autoCollect()
    { }

    /// <summary>
    /// 是否可以自动收牌。
    /// </summary>
    /// <returns><c>true</c>, if auto collect was caned, <c>false</c> otherwise.</returns>
    public virtual bool canAutoCollect()
    {
        // These defaults leave an unsupported rule inert: no auto-collect, never won, no smart
        // move.
        return false;
    }

    /// <summary>
    /// 是否已经赢了。
    /// </summary>
    /// <returns><c>true</c>, if win was ised, <c>false</c> otherwise.</returns>
    public virtual bool isWin()
    {
        return false;
    }

    /// <summary>
    /// 智能移动卡牌。
    /// </summary>
    /// <returns><c>true</c>, if move was marted, <c>false</c> otherwise.</returns>
    public virtual bool smartMove()
    {
        return false;
    }

    /// <summary>
    /// 设置deal3是打开还是关闭。
    /// </summary>
    public virtual void updateDeal3()
    { }

    /// <summary>
    /// 设置vegas mode是打开还是关闭。
    /// </summary>
    public virtual void updateVegasMode()
    { }

    /// <summary>
    /// vegas mode是否打开。
    /// </summary>
    /// <returns><c>true</c>, if vegas mode was ised, <c>false</c> otherwise.</returns>
    public virtual bool isVegasMode()
    { return false; }

    /// <summary>
    /// 设置vegas mode是否打开--测试用。
    /// </summary>
    /// <param name="vegasmode">If set to <c>true</c> vegasmode.</param>
    public virtual void setVegasMode(bool vegasmode)
    { }

    /// <summary>
    /// 获得从_Sink复制走卡牌的分数。
    /// </summary>
    public virtual int getSinkAddCardScore()
    {
        return 0;
    }

    /// <summary>
    /// 获得从_Sink移动卡牌的分数。
    /// </summary>
    public virtual int getSinkPopCardScore()
    {
        return 0;
    }

    /// <summary>
    /// 获得从一般槽移动卡牌的分数。
    /// </summary>
    public virtual int getGenericAddCardScore()
    {
        return 0;
    }

    /// <summary>
    /// 获得从一般槽移走卡牌的分数。
    /// </summary>
    public virtual int getGenericPopCardScore()
    {
        return 0;
    }
    /// <summary>
    /// 获得时间里程碑分数。
    /// </summary>
    public virtual int getTimeScore(int seconds)
    {
        return 0;
    }

    /// <summary>
    /// 检查当前是否有一组卡牌可以被移动，用于提示功能。
    /// </summary>
    /// <param name="infos">Prompt infos.</param>
    public virtual void checkPrompt(ref List<PromptInfo> infos)
    {
        // Clearing even in the base class means callers never see stale hints from an earlier
        // check.
        infos.Clear();
    }

    /// <summary>
    /// 获得卡槽。
    /// </summary>
    /// <returns>The deal from anchor.</returns>
    public virtual CardAnchor getDealFromAnchor()
    {
        return null;
    }

    /// <summary>
    /// 获得卡槽。
    /// </summary>
    /// <returns>The deal to anchor.</returns>
    public virtual CardAnchor getDealToAnchor()
    {
        return null;
    }

    /// <summary>
    /// 设置Deal From次数.
    /// </summary>
    public virtual void dealCardWhenTapFrom()
    { }

    /// <summary>
    /// 获得当前剩余Deal From次数。
    /// </summary>
    /// <returns>The deals left.</returns>
    public virtual int getDealsLeft()
    {
        // -1 is the same value SolitaireRules uses for an unlimited number of redeals.
        return -1;
    }

    /// <summary>
    /// 开始自动游戏。
    /// </summary>
    /// <param name="interval">Interval</param>
    public virtual void startAutoPlay(float interval)
    { }

    /// <summary>
    /// 自动游戏
    /// </summary>
    /// <param name="interval">Interval</param>
    public virtual void autoPlay(float interval)
    { }

    /// <summary>
    /// 结束自动游戏。
    /// </summary>
    public virtual void stopAutoPlay()
    { }

    /// <summary>
    /// 接龙规则。
    /// </summary>
    public class SolitaireRules : Rules
    {
        /// <summary>
        /// isWin needs this many cards on each of the four foundations.
        /// </summary>
        public const int WIN_CARD_COUNT = 13;   //胜利
        public const int ANCHOR_COUNT = 13;     //卡槽数量
        public const int SINK_ADD_CARD_SCORE = 15;      //_Sink加卡
        public const int SINK_POP_CARD_SCORE = -20;     //_Sink移走卡
        public const int GENERIC_ADD_CARD_SCORE = 5;    //一般槽加卡
        public const int GENERIC_POP_CARD_SCORE = 0;    //一般槽移走卡
        /// <summary>
        /// Divided by elapsed seconds in getTimeScore, so faster games score higher.
        /// </summary>
        public const int BASE_TIME_SCORE = 700000;          //时间里程碑基础分

        /// <summary>
        /// Keeps autoPlay rescheduling itself; stopAutoPlay clears it so the chain ends after the
        /// step in progress.
        /// </summary>
        private bool autoplay;
        private bool deal3 = false;             //deal3和dealLeft二选一，不会同时存在
        private bool vegasMode = false;         //vegas模式
        /// <summary>
        /// -1 means the waste may be turned back without limit; otherwise it is the number of
        /// turn-backs still allowed. SetDealLeft gives 2 in Vegas draw-three, 0 in Vegas one-card
        /// and -1 outside Vegas.
        /// </summary>
        private int dealsLeft;

        /// <summary>
        /// Scratch fields overwritten by each checkPrompt call; autoPlay declares locals of the
        /// same names instead.
        /// </summary>
        private CardAnchor anchor;
        private Card card;
        private CardAnchor aimAnchor;
        private PromptInfo info;

        /// <summary>
        /// 设置每个CardAnchor的限制。
        /// </summary>
        protected override void SetAnchorLimits()
        {
            // Re-reads the anchor array from Game.instance, overwriting whatever setCardAnchors
            // stored. Anchors 0 and 1 get no limits here.
            cardAnchors = Game.instance.solitaireCardAnchors;

            //7个牌列
            CardAnchor ca = null;
            for (int i = 0; i < 7; ++i)
            {
                // Columns 6 to 12: a multi-card stack may move, an empty column starts with a
                // King, and cards build and move descending with SuitType.RB.
                ca = cardAnchors[i + 6];
                ca.setBehavior(CardAnchor.Behavior.PackMulti);
                ca.setStartSeq(CardAnchor.StartSeq.King);
                ca.setBuildSeq(CardAnchor.SeqType.Dsc);
                ca.setMoveSeq(CardAnchor.SeqType.Dsc);
                ca.setSuit(CardAnchor.SuitType.RB);
            }

            //4个A
            for (int i = 0; i < 4; ++i)
            {
                // Foundations 2 to 5: one card at a time, an Ace first, building ascending in the
                // same suit.
                ca = cardAnchors[i + 2];
                ca.setBehavior(CardAnchor.Behavior.PackOne);
                ca.setStartSeq(CardAnchor.StartSeq.Ace);
                ca.setBuildSeq(CardAnchor.SeqType.Asc);
                ca.setMoveSeq(CardAnchor.SeqType.Asc);
                ca.setSuit(CardAnchor.SuitType.SameSuit);
            }
        }

        /// <summary>
        /// 设置deal3和dealsLeft。
        /// </summary>
        protected override void SetDealLeft()
        {
            // Reads the settings fresh from LocalDB. Example: Vegas on with draw-three gives
            // dealsLeft 2, Vegas on with one-card gives 0, and Vegas off gives -1 whatever deal3
            // is.
            deal3 = LocalDB.solitaireDeal3;
            vegasMode = LocalDB.solitaireRuleVegas;

            if (vegasMode)
            {
                if (deal3)	dealsLeft = 2;
                else		dealsLeft = 0;
            }
            else
            {
                dealsLeft = -1;
            }
        }

        /// <summary>
        /// 载入存储的游戏数据。
        /// </summary>
        /// <param name="savedData">Saved data.</param>
        protected override bool LoadSavedData(Game.AnchorData[] savedData)
        {
            // Cards snap into place instead of tweening while the saved layout is rebuilt; the
            // flag is set true again on success, and on failure init sets it true before dealing.
            Game.cardTweenMove = false;

            int saveDataLength = savedData.Length;

            //用来遍历产生解压存储的卡牌数据
            Game.AnchorData ad = null;
            int cardCount = 0;

            //用来产生一张卡
            Card c = null;

            //用来恢复牌堆
            Deck.CardData[] savedGameStart = null;
            try
            {
                // The stored start data is parsed as a JSON card list; a parse exception returns
                // false so the caller deals a new game.
                savedGameStart = JsonMapper.ToObject<Deck.CardData[]>(LocalDB.getGameStartData(RuleType.Solitaire));
            }
            catch (Exception)
            {
                return false;
            }

            if(Equals(savedGameStart, "[]") || savedGameStart == null) 
                return false;

            // Rebuilds the deck from the stored start data and resets it before the saved cards
            // are looked up by value and suit.
            deck = new Deck(JsonMapper.ToObject<Deck.CardData[]>(LocalDB.getGameStartData(RuleType.Solitaire)));
            deck.reset();

            // savedData[i] describes cardAnchors[i], so the saved array must not be longer than
            // the anchor array, and each entry's value and suit arrays must hold anchorCardCount
            // items. Cards are added bottom to top, then the face-down count is applied.
            for (int i = 0; i < saveDataLength; ++i)
            {
                ad = savedData[i];
                cardCount = ad.anchorCardCount;

                for (int j = 0; j < cardCount; ++j)
                {
                    c = deck.getCard(ad.cardValues[j], ad.cardSuits[j]);
                    cardAnchors[i].addCard(c, null, 0);
                }

                cardAnchors[i].setHiddenCount(ad.anchorHiddenCount, true, true);
            }

            deck.setEmpty();

            // dealsLeft comes back from the text getExtraData wrote, such as "-1" or "2";
            // int.Parse throws on anything that is not an integer.
            dealsLeft = int.Parse(LocalDB.getRuleExtraData(RuleType.Solitaire));

            Game.cardTweenMove = true;
            return true;
        }

        /// <summary>
        /// 各种规则不同，初始化。
        /// </summary>
        /// <param name="savedData">Saved data.</param>
        public override void init(Game.AnchorData[] savedData, bool winningDeal)
        {
            // Deal limits and anchor rules are set before loading, because LoadSavedData
            // overwrites dealsLeft from the save and places cards into the configured anchors.
            SetDealLeft();
            SetAnchorLimits();

            if (savedData != null)
            {
                // A failed load drops savedData so the branch below starts a fresh deal instead.
                if (LoadSavedData(savedData) == false)  
                {
                    savedData = null;
                }
            }

            if (savedData == null)
            {
                Game.cardTweenMove = true;

                // Either the caller's Winning mode or the LocalDB.allwinning setting selects a
                // deck from AlphaGo.instance().getWinningSolitaire; otherwise new Deck(1) is used.
                if (winningDeal || LocalDB.allwinning)
                {
                    deck = new Deck(AlphaGo.instance().getWinningSolitaire(1, 100));
                }
                else
                {
                    deck = new Deck(1);
                }

                // Starts the staggered deal at column 0, row 0.
                delayDealAllCards(0, 0);
            }

            // The deal chain takes 49 steps of 0.006 s, roughly 0.3 s, so this dialog update runs
            // after the cards are placed.
            DelayInvoke.delayDo(() =>
            {
                Game.instance.updateAutoCollectDlg();
            }, 0.5f);
        }

        public override void dialyInit(string id, Game.AnchorData[] savedData)
        {
            // Daily games ignore Vegas and redeal limits: only the draw-three setting is taken
            // from LocalDB.
            deal3 = LocalDB.solitaireDeal3;
            vegasMode = false;
            dealsLeft = -1;
            SetAnchorLimits();

            if (savedData != null)
            {
                if (LoadSavedData(savedData) == false)
                {
                    savedData = null;
                }
            }

            if (savedData == null)
            {
                // The cached daily deal is checked in persistentDataPath under "Daily" with a name
                // built from the rule, the id and "True", e.g. id "abc" gives "SolitaireabcTrue".
                // Without it the deal is fetched from streaming assets; either way
                // GetDialyFromFile finally builds and deals the deck.
                if(!FileManager.isExistFile(Application.persistentDataPath, "Daily", RuleType.Solitaire.ToString() + id + "True"))
                {
                    GetDailyFromStreaming(id);
                }
                else
                {
                    GetDialyFromFile(id);
                }
            }

            DelayInvoke.delayDo(() =>
            {
                Game.instance.updateAutoCollectDlg();
            }, 0.5f);
        }

        protected void GetDailyFromStreaming(string id)
        {
            var path = Application.streamingAssetsPath + "/Solitaire/";
            // GetDialyFromFile is passed as the callback, so dealing happens when DialyManager
            // delivers the data, possibly after this method returns.
            DialyManager.Instance.GetDailyData(path, GetDialyFromFile, id);
        }

        protected void GetDialyFromFile(string id)
        {
            // Reads the daily deck for id through FileManager, resets it and starts the same
            // staggered deal as a normal game.
            deck = new Deck(FileManager.GetDailyData(RuleType.Solitaire, id));
            deck.reset();

            delayDealAllCards(0, 0);
            Game.cardTweenMove = true;
        }

        public override void createDaily(string id)
        {
            // Generates a deck and writes it as the daily deal for id without dealing it; deal3,
            // unlimited redeals and the anchor limits are set before the deck is created.
            deal3 = true;
            dealsLeft = -1;
            SetAnchorLimits();
            deck = new Deck(AlphaGo.instance().getWinningSolitaire(1, 100));

            deck.saveDailyData(id);
        }
        /// <summary>
        /// Same budget as SetDealLeft, but taken from the current fields rather than LocalDB, so a
        /// restart keeps the mode the game was played in.
        /// </summary>
        public void resetDealLeft()
        {
            if (vegasMode)
            {
                if (deal3) dealsLeft = 2;
                else dealsLeft = 0;
            }
            else
            {
                dealsLeft = -1;
            }
        }

        /// <summary>
        /// 重置当前局，重新开始。
        /// </summary>
        public override void resetart()
        {
            // Restores the redeal budget, then resets the current deck rather than creating one
            // and deals it again.
            resetDealLeft();

            deck.reset();
            delayDealAllCards(0, 0);
            DelayInvoke.delayDo(() =>
            {
                Game.instance.updateAutoCollectDlg();
            }, 0.5f);
        }

        //各行各列发牌
        private void delayDealAllCards(int i, int j)
        {
            // Deals row by row across the seven columns: i is the column, j the row, one step
            // every 0.006 s. Column i takes a card on rows 0 to i, so it ends with i+1 cards (28
            // in all) and only its row-i card face up; e.g. column 3 gets cards on rows 0 to 3 and
            // the fourth is turned.
            if (j <= 6)
            {
                // Column i is told that i of its cards stay hidden, the ones under its final
                // face-up card.
                cardAnchors[i + 6].setHiddenCount(i, false, false);

                DelayInvoke.delayDo(() =>
                {
                    if (i >= j)
                    {
                        cardAnchors[i + 6].addCard(deck.popCard(), null, 0);
                        if (i == j)
                        {
                            // idx copies i because i is a captured variable that this callback
                            // reassigns below before the inner 0.06 s callback runs; using i there
                            // would reveal the wrong column.
                            int idx = i;
                            DelayInvoke.delayDo(() =>
                            {
                                cardAnchors[idx + 6].getTopCard().setHidden(false, true);
                            }, 0.06f);
                        }
                    }
                
                    // After column 6 the walk wraps to column 0 of the next row; once j passes 6
                    // the outer branch ends the deal.
                    if (i >= 6)
                    {
                        j = j + 1;
                        i = 0;
                        delayDealAllCards(i, j);
                    }
                    else
                    {
                        delayDealAllCards(i = i + 1, j);
                    }

                }, 0.006f);
            }
            else
            {
                // Whatever the columns did not take goes onto the stock, passing a running counter
                // as addCard's third argument.
                int l = 0;
                while (!deck.empty())
                {
                    cardAnchors[0].addCard(deck.popCard(), null, l++);
                }

                DelayInvoke.delayDo(() =>
                    {
                        // Switches the game to state None shortly after the last card lands.
                        Game.instance.changeState(Game.GameState.None);
                    }, 0.03f);
            }
        }

        /// <summary>
        /// 点击deal from的时候将卡牌发到deal to。
        /// </summary>
        public override void dealCardWhenTapFrom()
        {
            // Tapping the stock either draws onto the waste or, when the stock is empty, turns the
            // whole waste back. Each completed path pushes one MoveStep for undo.
            CardAnchor dealFrom = cardAnchors[0];   //牌底
            CardAnchor dealTo = cardAnchors[1];     //翻牌区

            int cardCount = dealFrom.getCardCount();
            movingCard.clear();

            if (cardCount == 0)     //将所有已翻牌翻转回牌底
            {
                cardCount = dealTo.getCardCount();
                if (cardCount > 0)
                {
                    bool deal3LeftRemoved = false;
                    if (vegasMode)
                    {
                        // In Vegas a turn-back spends one redeal: at 0 it is refused with no
                        // history entry, otherwise dealsLeft drops by one and deal3LeftRemoved
                        // records that in the MoveStep. Outside Vegas dealsLeft is -1 and never
                        // checked.
                        if (dealsLeft <= 0)
                        {
                            return;
                        }

                        if (dealsLeft > 0)
                        {
                            --dealsLeft;
                            deal3LeftRemoved = true;
                        }
                    }

                    // In the AutoCollect state cards move at once, so code that reads the anchors
                    // right after this call, as autoCollect does, sees the result; otherwise each
                    // card lands 0.006 s after the previous one.
                    if (Game.instance.getCurState() == Game.GameState.AutoCollect)
                    {
                        for (int j = 0; j < cardCount; ++j)
                        {
                            dealFrom.addCard(dealTo.popCard());
                        }
                    }
                    else
                    {
                        for (int j = 0; j < cardCount; ++j)
                        {
                            // c is declared inside the loop so each delayed callback adds its own
                            // card; the pops happen immediately, which empties the waste before
                            // any card reaches the stock.
                            Card c = dealTo.popCard();
                            DelayInvoke.delayDo(() =>
                            {
                                dealFrom.addCard(c);
                            }, 0.006f * j);
                        }
                    }

                    Game.instance.pushHistory(new MoveStep(1, 0, cardCount, true, false, deal3LeftRemoved));
                }
            }
            else
            {
                // Draw three or one per tap; e.g. draw-three with 2 cards left in the stock is
                // clamped to 2 below.
                if (deal3) 	    cardCount = 3;
                else		    cardCount = 1;

                if (Game.instance.getCurState() == Game.GameState.AutoCollect)
                {
                    // The AutoCollect path stops when the stock runs out instead of clamping
                    // cardCount first.
                    for (int j = 0; j < cardCount && dealFrom.getCardCount() > 0; ++j)
                    {
                        dealTo.addCard(dealFrom.popCard());
                    }
                }
                else
                {
                    if (cardCount > dealFrom.getCardCount())
                    {
                        cardCount = dealFrom.getCardCount();
                    }

                    // A single card goes through addCard; larger draws go through add3Card as one
                    // group.
                    if (cardCount == 1)
                    {
                        dealTo.addCard(dealFrom.popCard());
                    }
                    else if (cardCount > 1)
                    {
                        Card[] c = new Card[3];
                        c[0] = dealFrom.popCard();
                        c[1] = dealFrom.popCard();
                        c[2] = dealFrom.popCard();
                        dealTo.add3Card(c);
                    }
                }

                // Records a stock-to-waste move of cardCount cards for undo.
                Game.instance.pushHistory(new MoveStep(0, 1, cardCount, true, false));
            }
        }

        /// <summary>
        /// 第一次点击DealFrom(揭牌底牌)时记数加一。
        /// </summary>
        public override void addDealCount()
        {
            // Only limited budgets are raised, and the stock anchor is marked not done; -1 stays
            // unlimited.
            if (dealsLeft != -1)
            {
                ++dealsLeft;
                cardAnchors[0].setDone(false);
            }
        }

        /// <summary>
        /// 获得额外数据，用于当前规则的扩展游戏数据。
        /// </summary>
        /// <returns>The extra data.</returns>
        public override string getExtraData()
        {
            // Saved with the game and parsed back by LoadSavedData, e.g. "2" or "-1".
            return dealsLeft.ToString();
        }

        /// <summary>
        /// 获得deal From可以按的次数。
        /// </summary>
        /// <returns>The deals left.</returns>
        public override int getDealsLeft()
        {
            return dealsLeft;
        }

        /// <summary>
        /// 自动游戏
        /// </summary>
        /// <param name="interval">Interval</param>
        public override void autoPlay(float interval)
        {
            // Plays one move, then schedules itself again after interval while autoplay is set.
            // Candidates are tried in a fixed priority and the first match wins: column top to
            // foundation, waste top to foundation, a column stack to another column, waste top to
            // a column; with none, draw from the stock or turn the waste back.
            if (isWin())
            {
                return;
            }

            Card[] cs = null;
            bool findCard = false;

            CardAnchor fromAnchor = null;
            CardAnchor aimAnchor = null;

            CardAnchor anchor = null;
            CardAnchor aim = null;

            Card card = null;
            // Index in the source anchor where the moved stack starts; for a single top card it is
            // getCardCount() - 1.
            int stackStartPos = 13;
            int count = 0;
            int canMovableMinIdx = 0;

            int i = 0, j = 0, k = 0;

            #region 数字堆寻找能打出去的牌

            for (i = 0; i < 7; ++i)
            {
                anchor = cardAnchors[i + 6];
                card = anchor.getTopCard();
                if (card != null)
                {
                    for (j = 0; j < 4; ++j)
                    {
                        aim = cardAnchors[j + 2];
                        if (aim.canBuildCard(card))
                        {
                            findCard = true;
                            stackStartPos = anchor.getCardCount() - 1;
                            fromAnchor = anchor;
                            aimAnchor = aim;
                            break;
                        }
                    }
                }

                if (findCard)
                {
                    break;
                }
            }

            #endregion

            #region 底牌是否可打到数字堆上

            if (!findCard)
            {
                anchor = cardAnchors[1];
                card = anchor.getTopCard();
                if (card != null)
                {
                    for (i = 0; i < 4; ++i)
                    {
                        aim = cardAnchors[i + 2];
                        if (aim.canBuildCard(card))
                        {
                            findCard = true;
                            stackStartPos = anchor.getCardCount() - 1;
                            fromAnchor = anchor;
                            aimAnchor = aim;
                            break;
                        }
                    }
                }
            }

            #endregion

            #region 在牌堆中是否有可打出去的牌或牌组

            if (!findCard)
            {
                canMovableMinIdx = 13;
                int allCardCount = 0;
                List<Card> anchorCards = null;

                for (i = 0; i < 7; ++i)
                {
                    anchor = cardAnchors[i + 6];

                    canMovableMinIdx = anchor.getCanMovableMinIdx();
                    allCardCount = anchor.getCardCount();
                    anchorCards = anchor.getAllCards();

                    for (j = canMovableMinIdx; j < allCardCount; ++j)
                    {
                        card = anchorCards[j];
                        if (card != null)
                        {
                            for (k = 0; k < 7; ++k)
                            {
                                if (k != i)
                                {
                                    aim = cardAnchors[k + 6];

                                    if (aim.canBuildCard(card))
                                    {
                                        // The first movable card of a column moves only if
                                        // something lies beneath it (j != 0) or, when it is the
                                        // column's bottom card, only onto a non-empty column, so a
                                        // whole column is never shuttled to an empty one.
                                        if (j == canMovableMinIdx)  //此卡牌是竖列的开始
                                        {
                                            if ((j != 0 		//分开的牌组，或只剩一张牌，不允许卡牌与之前相同
                                               || (j == 0 && aim.getCardCount() > 0))) //只剩一张牌，竖列为空
                                            {
                                                findCard = true;
                                            }
                                        }
                                        else
                                        {
                                            // Splitting a stack mid-way is only chosen when it
                                            // uncovers a card a foundation can take; e.g. with 8♠
                                            // under 7♥, the 7♥ moves to another column only if a
                                            // foundation accepts the 8♠.
                                            for (int l = 0; l < 4; ++l)
                                            {
                                                if (cardAnchors[l + 2].canBuildCard(
                                                        anchorCards[j - 1]))
                                                {
                                                    findCard = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (findCard)
                                        {
                                            stackStartPos = j;
                                            fromAnchor = anchor;
                                            aimAnchor = aim;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        if (findCard)
                        {
                            break;
                        }
                    }

                    if (findCard)
                    {
                        break;
                    }
                }
            }

            #endregion

            #region 底牌是否可打出去

            if (!findCard)
            {
                anchor = cardAnchors[1];
                card = anchor.getTopCard();
                if (card != null)
                {
                    for (i = 0; i < 7; ++i)
                    {
                        aim = cardAnchors[i + 6];
                        if (aim.canBuildCard(card))
                        {
                            findCard = true;
                            stackStartPos = anchor.getCardCount() - 1;
                            fromAnchor = anchor;
                            aimAnchor = aim;
                            break;
                        }
                    }
                }
            }

            #endregion

			bool turnWasteBack = false;
            if (findCard)   //有可以打出去的牌
            {
				if (fromAnchor != null)
                    fromAnchor.getCardStack(stackStartPos, out cs);
            }
            else    //没有可以打出去的牌
            {
                // Nothing playable: draw from the stock if it has cards, else turn a non-empty
                // waste back. These moves bypass dealCardWhenTapFrom, so no history entry is
                // pushed and dealsLeft is not consulted.
                count = (fromAnchor = cardAnchors[0]).getCardCount();
                if (count > 0)      //翻牌
                {
                    fromAnchor = cardAnchors[0];        //翻牌对象是翻牌底
                    aimAnchor = cardAnchors[1];         //翻牌后目标是翻牌区
                    // Takes the top three or one stock cards by starting the stack that far below
                    // the top, reading LocalDB.solitaireDeal3 rather than the deal3 field; e.g. 10
                    // stock cards in draw-three start at index 7.
                    fromAnchor.getCardStack(count - (LocalDB.solitaireDeal3 ? 3 : 1), out cs);          
                }
                else if ((count = (fromAnchor = cardAnchors[1]).getCardCount()) > 0) //翻回牌
                {
                    turnWasteBack = true;
                    fromAnchor = cardAnchors[1];        //翻牌回对象是翻牌区
                    aimAnchor = cardAnchors[0];         //翻牌后目标是翻牌底
                }
            }

            // Pops one card from the source for each card in cs while adding cs bottom-up, so the
            // stack keeps its order on the target; then the newly exposed source card is turned
            // up.
            if (cs != null) //有可以打出去的牌
            {
                for (i = 0, count = cs.Length; i < count; ++i)
                {
                    fromAnchor.popCard();
                    aimAnchor.addCard(cs[i]);
                }
                fromAnchor.unhideTopCard();
            }
            else if(turnWasteBack)//翻牌回
            {
                while(fromAnchor.getCardCount() > 0)
                {
                    aimAnchor.addCard(fromAnchor.popCard());
                }
            }

            // Once auto-collect is possible, auto-play hands over by routing a temporary object
            // named AutoCollect through Game.instance.onClick, then destroys it; the chain does
            // not reschedule itself.
            if (canAutoCollect())
            {
                GameObject autoCollect = new GameObject("AutoCollect");
                Game.instance.onClick(autoCollect);
                GameObject.Destroy(autoCollect);
            }
            else
            {
                if (autoplay)
                {
                    DelayInvoke.delayDo(() =>
                        {
                            autoPlay(interval);
                        }, interval);
                }
            }
        }

        /// <summary>
        /// 开始自动游戏。
        /// </summary>
        /// <param name="interval">Interval</param>
        public override void startAutoPlay(float interval)
        {
            // Sets the flag before the first step so autoPlay keeps rescheduling.
            autoplay = true;
            autoPlay(interval);
        }

        /// <summary>
        /// 结束自动游戏。
        /// </summary>
        public override void stopAutoPlay()
        {
            autoplay = false;
        }

        /// <summary>
        /// 自动收牌。
        /// </summary>
        public override void autoCollect()
        {
            // Moves at most one card per call, then calls itself again 0.18 s later until isWin.
            // Order: a column top card to a foundation, then the waste top, then drawing from the
            // stock in search of a card a foundation takes.
            if (isWin())
            {
                return;
            }

            bool popCard = false;

            CardAnchor foundation = null;
            CardAnchor column = null;

            Card c = null;

            List<Card> cardList = null;

            int i = 0, j = 0;

            #region 先查找牌堆里并打到A上

            for (i = 0; i < 4; ++i) 		// Aces
            {
                foundation = cardAnchors[2+i];

                for (j = 0; j < 7; ++j) 	// First row
                {
                    column = cardAnchors[6+j];
                    c = column.getTopCard();

                    if (c != null && foundation.canBuildCard(c))
                    {
                        foundation.addCard(column.popCard());
                        popCard = true;
                        Game.instance.updateMoveCount(1);
                        // Each collected card adds one move and the target's add score plus the
                        // source's pop score.
                        Game.instance.updateScore(foundation.getAddCardScore() + column.getPopCardScore());
                        break;
                    }
                }
                if (popCard) break;
            }
            #endregion 先查找牌堆里并打到A上

            //没有找到可以打到K列里的牌
            if (!popCard)
            {
                c = cardAnchors[1].getTopCard();
                if (c != null)
                {
                    for (i = 0; i < 4; ++i)
                    {
                        foundation = cardAnchors[2+i];
                        if (foundation.canBuildCard(c))
                        {
                            foundation.addCard(cardAnchors[1].popCard());
                            Game.instance.updateMoveCount(1);
                            popCard = true;
                            Game.instance.updateScore(foundation.getAddCardScore() + cardAnchors[1].getPopCardScore());

                            break;
                        }
                    }
                }

                //没有找到可以展开的列
                if (!popCard)
                {
                    //gathering my last cards in the first row of card anchor
                    cardList = (cardAnchors[0].getAllCards());
                    // Empty stock but cards on the waste: turn the waste back first so there is
                    // something to draw.
                    if(cardList.Count < 1 && cardAnchors[1].getCardCount() > 0)
                    {
                        dealCardWhenTapFrom();
                        Game.instance.updateMoveCount(1);
                    }
                    if (cardList.Count > 0)
                    {
                        // Walks the stock from its top card down, drawing once per card and
                        // counting a move; if a foundation accepts the card just examined, the
                        // waste top is collected and the walk stops.
                        for (int l = cardList.Count - 1; l >= 0; --l)
                        {
                            c = cardList[l];

                            //deal from deal before auto collect
                            dealCardWhenTapFrom();
                            Game.instance.updateMoveCount(1);
                            if (c != null)
                            {
                                for (j = 0; j < 4; ++j)
                                {
                                    foundation = cardAnchors[2+j];
                                    if (foundation.canBuildCard(c))
                                    {
                                        foundation.addCard(cardAnchors[1].popCard());
                                        Game.instance.updateMoveCount(1);
                                        popCard = true;
                                        Game.instance.updateScore(foundation.getAddCardScore() + cardAnchors[1].getPopCardScore());
                                        break;
                                    }
                                }
                            }
                            if (popCard)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // CardAnchor.cardScoreIdx selects a rising score sound: 0 to 10 plays "score"+idx,
            // e.g. 3 plays "score3"; above 10 plays the flourish once and sets it to -99999, which
            // silences later calls while it stays negative.
            if(CardAnchor.cardScoreIdx>10)
            {
                CardAnchor.cardScoreIdx = -99999;
                
                AudioPlayer.instance.playSound(Global.GameSound.harp_flourish_1.ToString());
            }
            else if(CardAnchor.cardScoreIdx>=0)
            {
                AudioPlayer.instance.playSound("score"+CardAnchor.cardScoreIdx);
            }

            // The recursion ends only on a win, which triggers gameComplete.
            if (isWin())
            {
                Game.instance.gameComplete();
            }
            else
            {
                DelayInvoke.delayDo(() =>
                        {
                            autoCollect();
                        }, 0.18f);
            }
        }

        /// <summary>
        /// 是否可以自动收牌。
        /// </summary>
        /// <returns><c>true</c>, if auto collect was caned, <c>false</c> otherwise.</returns>
        public override bool canAutoCollect()
        {
            // Any face-down column card blocks auto-collect. Otherwise result is true when at
            // least one column still holds cards.
            bool result = false;
            for (int i = 0; i < 7; ++i)
            {
                if (cardAnchors[i + 6].getHiddenCount() > 0)
                {
                    return false;
                }
                if (cardAnchors[i + 6].getCardCount() > 0)
                {
                    result = true;
                }
            }

            // With draw-three (and cards in columns) or Vegas, the stock must also be empty and
            // the waste hold at most one card; e.g. waste 1 gives true, waste 2 false. In Vegas
            // this check runs even when every column is empty.
            if((deal3 && result) || vegasMode)
            {
                result = cardAnchors[0].getCardCount() < 1 && cardAnchors[1].getCardCount() < 2;
            }

            return result;
        }

        /// <summary>
        /// 是否已经赢了。
        /// </summary>
        /// <returns><c>true</c>, if is win, <c>false</c> otherwise.</returns>
        public override bool isWin()
        {
            // Win means each of the four foundations 2 to 5 holds at least 13 cards.
            for (int i = 0; i < 4; ++i)
            {
                if (cardAnchors[i + 2].getCardCount() < WIN_CARD_COUNT)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 智能移动卡牌。
        /// </summary>
        /// <returns><c>true</c>, if move was marted, <c>false</c> otherwise.</returns>
        public override bool smartMove()
        {
            // Sends the dragged cards to the first anchor that accepts them, other than the one
            // they came from.
            if (movingCard.getCardCount() < 1)
            {
                return false;
            }

            Card c = movingCard.getTopCard();
            CardAnchor ca = movingCard.getCardAnchor();
            CardAnchor newAnchor = null;

            // Only a single card whose source is not a SeqSinkAnchor tries the foundations, and
            // they are tried before any column.
            if (!(ca is SeqSinkAnchor) && movingCard.getCardCount() < 2)
            {
                for (int i = 0; i < 4; ++i)
                {
                    newAnchor = cardAnchors[i + 2];
                    if (newAnchor != ca && newAnchor.canBuildCard(c))
                    {
                        movingCard.begainMove();
                        newAnchor.addMovingCard();
                        return true;
                    }
                }
            }

            // Columns are scanned in index order 6 to 12, so the lowest-index legal column wins.
            for (int i = 0; i < 7; ++i)
            {
                newAnchor = cardAnchors[i + 6];
                if (newAnchor != ca && newAnchor.canBuildCard(c))
                {
                    movingCard.begainMove();
                    newAnchor.addMovingCard();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 设置deal3是打开还是关闭。
        /// </summary>
        public override void updateDeal3()
        {
            bool wasDeal3 = deal3;
            deal3 = LocalDB.solitaireDeal3;

            // Only an actual change adjusts dealsLeft; e.g. Vegas draw-three with 1 redeal left
            // switching to one-card gives 0, and switching back gives 2.
            if (wasDeal3 != deal3)
            {
                if (vegasMode)
                {
                    // In Vegas, switching draw mode moves the redeal budget by 2 so used redeals
                    // still count; one-card draw keeps at least 0, as -1 means unlimited.
                    if (deal3)      dealsLeft += 2;
                    else            dealsLeft = Math.Max(dealsLeft - 2, 0);
                }
                else
                {
                    dealsLeft = -1;
                }

                // Tells the stock anchor to refresh after the budget changed.
                cardAnchors[0].updateDealsLeft();
            }
        }

        /// <summary>
        /// 设置vegas mode是打开还是关闭。
        /// </summary>
        public override void updateVegasMode()
        {
            // Copies the setting only; dealsLeft keeps its value until resetDealLeft or
            // SetDealLeft runs.
            vegasMode = LocalDB.solitaireRuleVegas;
        }

        /// <summary>
        /// vegas mode是否打开。
        /// </summary>
        /// <returns><c>true</c>, if vegas mode was ised, <c>false</c> otherwise.</returns>
        public override bool isVegasMode()
        {
            return vegasMode;
        }

        public override void setVegasMode(bool vegasmode)
        {
            vegasMode = vegasmode;
        }

        /// <summary>
        /// 获得从_Sink复制走卡牌的分数。
        /// </summary>
        public override int getSinkAddCardScore()
        {
            // Vegas scoring replaces the 15 / -20 / 5 / 0 table with 5 / -5 / 0 / 0 across the
            // four getters below.
            if (vegasMode)
            {
                return GENERIC_ADD_CARD_SCORE;
            }

            return SINK_ADD_CARD_SCORE;
        }

        /// <summary>
        /// 获得从_Sink移动卡牌的分数。
        /// </summary>
        public override int getSinkPopCardScore()
        {
            if (vegasMode)
            {
                return -GENERIC_ADD_CARD_SCORE;
            }

            return SINK_POP_CARD_SCORE;
        }

        /// <summary>
        /// 获得从一般槽移动卡牌的分数。
        /// </summary>
        public override int getGenericAddCardScore()
        {
            if(vegasMode)
            {
                return GENERIC_POP_CARD_SCORE;
            }

            return GENERIC_ADD_CARD_SCORE;
        }

        /// <summary>
        /// 获得从一般槽移走卡牌的分数。
        /// </summary>
        public override int getGenericPopCardScore()
        {
            if (vegasMode)
            {
                return GENERIC_POP_CARD_SCORE;
            }

            return GENERIC_POP_CARD_SCORE;
        }
        /// <summary>
        /// 获得时间里程碑分数。
        /// </summary>
        public override int getTimeScore(int seconds)
        {
            try
            {
                // Integer division, e.g. 350 seconds gives 2000 and 300 gives 2333; 0 seconds
                // throws DivideByZeroException, which is logged and scored as 0.
                return (BASE_TIME_SCORE / seconds);
            }
            catch (Exception e)
            {
                Debug.LogError("Take 0 seconds." + e.Message);
                return 0;
            }
        }

        public override void checkPrompt(ref List<PromptInfo> infos)
        {
            // Uses the same four searches as autoPlay but collects every hint instead of stopping
            // at the first, filling the scratch fields anchor, card, aimAnchor and info.
            infos.Clear();

            int stackStartPos = 13;

            anchor = null;
            card = null;
            aimAnchor = null;

            int i = 0, j = 0, k = 0;

            #region 数字堆寻找能打出去的牌

            for (i = 0; i < 7; ++i)
            {
                anchor = cardAnchors[i + 6];
                card = anchor.getTopCard();

                if (card != null)
                {
                    // Each column contributes at most one foundation hint, but all seven columns
                    // are checked.
                    for (j = 0; j < 4; ++j)
                    {
                        aimAnchor = cardAnchors[j + 2];
                        if (aimAnchor.canBuildCard(card))
                        {
                            stackStartPos = anchor.getCardCount() - 1;

                            info = new PromptInfo();
                            info.fromAnchor = anchor;
                            info.toAnchor = aimAnchor;
                            anchor.getCardStack(stackStartPos, out info.findList);
                            infos.Add(info);
                            break;
                        }
                    }
                }
            }

            #endregion

            #region 底牌是否可打到数字堆上

            anchor = cardAnchors[1];
            card = anchor.getTopCard();
            if (card != null)
            {
                for (i = 0; i < 4; ++i)
                {
                    aimAnchor = cardAnchors[i + 2];
                    if (aimAnchor.canBuildCard(card))
                    {
                        stackStartPos = anchor.getCardCount() - 1;

                        info = new PromptInfo();
                        info.fromAnchor = anchor;
                        info.toAnchor = aimAnchor;
                        anchor.getCardStack(stackStartPos, out info.findList);
                        infos.Add(info);
                        break;
                    }
                }
            }

            #endregion

            #region 在牌堆中是否有可打出去的牌或牌组

            int canMovableMinIdx = 13;
            int allCardCount = 0;
            List<Card> anchorCards = null;

            for (i = 0; i < 7; ++i)
            {
                anchor = cardAnchors[i + 6];

                canMovableMinIdx = anchor.getCanMovableMinIdx();
                allCardCount = anchor.getCardCount();
                anchorCards = anchor.getAllCards();

                for (j = canMovableMinIdx; j < allCardCount; ++j)
                {
                    card = anchorCards[j];
                    if (card != null)
                    {
                        for (k = 0; k < 7; ++k)
                        {
                            if (k != i)
                            {
                                aimAnchor = cardAnchors[k + 6];

                                if (aimAnchor.canBuildCard(card))
                                {
                                    if (j == canMovableMinIdx)  //此卡牌是竖列的开始
                                    {
                                        if ((j != 0 		//分开的牌组，或只剩一张牌，不允许卡牌与之前相同
                                           || (j == 0 && aimAnchor.getCardCount() > 0))) //只剩一张牌，竖列为空
                                        {
                                            stackStartPos = j;

                                            info = new PromptInfo();
                                            info.fromAnchor = anchor;
                                            info.toAnchor = aimAnchor;
                                            anchor.getCardStack(stackStartPos, out info.findList);
                                            infos.Add(info);
                                        }
                                    }
                                    else
                                    {
                                        // Same movability rules as autoPlay; when a split uncovers
                                        // a card, each foundation that accepts anchorCards[j-1]
                                        // adds its own entry.
                                        for (int l = 0; l < 4; ++l)
                                        {
                                            if (cardAnchors[l + 2].canBuildCard(
                                                    anchorCards[j - 1]))
                                            {
                                                stackStartPos = j;

                                                info = new PromptInfo();
                                                info.fromAnchor = anchor;
                                                info.toAnchor = aimAnchor;
                                                anchor.getCardStack(stackStartPos, out info.findList);
                                                infos.Add(info);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            #region 底牌是否可打出去

            anchor = cardAnchors[1];
            card = anchor.getTopCard();
            if (card != null)
            {
                // Every column that accepts the waste top adds a hint, not just the first.
                for (i = 0; i < 7; ++i)
                {
                    aimAnchor = cardAnchors[i + 6];
                    if (aimAnchor.canBuildCard(card))
                    {
                        stackStartPos = anchor.getCardCount() - 1;

                        info = new PromptInfo();
                        info.fromAnchor = anchor;
                        info.toAnchor = aimAnchor;
                        anchor.getCardStack(stackStartPos, out info.findList);
                        infos.Add(info);
                    }
                }
            }

            #endregion
        }

        public override CardAnchor getDealFromAnchor()
        {
            // Fixed anchor indices: 0 is the stock tapped to deal, 1 is the waste it deals onto.
            return cardAnchors[0];
        }

        public override CardAnchor getDealToAnchor()
        {
            return cardAnchors[1];
        }
    }
}
