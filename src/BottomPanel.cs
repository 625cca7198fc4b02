/*
 * Bottom toolbar that slides between its authored position and hidePos, lays out its buttons for
 * the current game mode and handedness, and tracks the undo button and the daily red point. Awake
 * records the shown positions. Start applies the mode and then disables the component, so Update
 * only runs after updateState flips the target and re-enables it. Update eases both rects toward
 * the target each frame and disables itself on arrival.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BottomPanel : BaseUI
{
    public RectTransform arrow;
    public RectTransform up;

    public Vector2 hidePos;
    public Vector2 hidePosUp;

    public RectTransform setting;
    public RectTransform daily;
    public RectTransform game;
    public RectTransform hint;
    public RectTransform undo;
    public Loaclize gameMode;
    public RectTransform quitDaily;
    public GameObject redPoint;

    private Button undoBtn;
    public Sprite undoEnable;
    private Sprite undoUnable;
    private Image undoImg;

    /// <summary>
    /// Shown positions are taken from the initial layout in Awake, which is also where the bar
    /// starts, since showing begins true.
    /// </summary>
    private Vector2 showPos;
    private Vector2 showPosUp;

    private RectTransform rTrans;

    public Vector2 begainPos;

    private bool isLeftHand;

    private bool showing = true;

    private int horDelta5 = 221;
    private int horDelta4 = 295;

    private void Awake()
    {
        trans = transform;
        rTrans = trans.GetComponent<RectTransform>();

        showPos = rTrans.anchoredPosition;
        showPosUp = up.anchoredPosition;

        undoImg = undo.GetComponent<Image>();
        undoBtn = undo.GetComponent<Button>();
        undoBtn.interactable = false;
        // The sprite set in the scene is kept as the disabled undo look, and undo starts
        // non-interactable.
        undoUnable = undoImg.sprite;
    }
    private void Start()
    {
        ShowMode(Game.instance.getGameMode());
        showing = true;
        showRedPoint(isTodayDailyNotDone());
        this.enabled = false;
    }

    public void ShowMode(Game.GameMode mode)
    {
        // Without a saved game state, the mode label is cleared and the quit-daily button is
        // hidden, and the button layout is left as it was.
        if (!LocalDB.getGameState())
        {
            gameMode.key = string.Empty;
            quitDaily.gameObject.SetActive(false);
            gameMode.OnLocalize();
            return;
        }
        switch (mode)
        {
            case Game.GameMode.Random:
                gameMode.key = "random";
                quitDaily.gameObject.SetActive(false);
                SetBtnsPos(true);
                break;
            case Game.GameMode.VegasMode:
                gameMode.key = "vegas";
                quitDaily.gameObject.SetActive(false);
                SetBtnsPos(true);
                break;
            case Game.GameMode.Winning:
                gameMode.key = "winning";
                quitDaily.gameObject.SetActive(false);
                SetBtnsPos(true);
                break;
            // Daily mode shows the quit button instead of a label and uses the four-button layout
            // with daily hidden.
            case Game.GameMode.Daily:
                gameMode.key = string.Empty;
                quitDaily.gameObject.SetActive(true);
                SetBtnsPos(false);
                break;
        }
        gameMode.OnLocalize();
    }

    void Update()
    {
        Vector2 currentPos = rTrans.anchoredPosition;
        Vector2 currentPosUp = up.anchoredPosition;
        if (showing)
        {
            // Lerp with t = deltaTime × 10 closes a fixed share of the remaining gap each frame,
            // about one sixth at 60 fps, so the motion eases out.
            rTrans.anchoredPosition = Vector2.Lerp(currentPos, showPos, Time.deltaTime * 10f);
            up.anchoredPosition = Vector2.Lerp(currentPosUp, showPosUp, Time.deltaTime * 10f);
            arrow.localRotation = Quaternion.Lerp(arrow.localRotation, Quaternion.Euler(Vector3.zero), Time.deltaTime * 15f);
            // Only the panel's own position is tested. When it is within 1 unit on both axes,
            // everything snaps to the exact target and Update stops.
            if (Mathf.Abs(currentPos.x - showPos.x) < 1f && Mathf.Abs(currentPos.y - showPos.y) < 1f)
            {
                this.enabled = false;
                rTrans.anchoredPosition = showPos;
                up.anchoredPosition = showPosUp;
                arrow.localEulerAngles = Vector3.zero;
            }
        }
        else
        {
            rTrans.anchoredPosition = Vector2.Lerp(currentPos, hidePos, Time.deltaTime * 10f);
            up.anchoredPosition = Vector2.Lerp(currentPosUp, hidePosUp, Time.deltaTime * 10f);
            arrow.localRotation = Quaternion.Lerp(arrow.localRotation, Quaternion.Euler(new Vector3(0f, 0f, 180)), Time.deltaTime * 15f);
            if (Mathf.Abs(currentPos.x - hidePos.x) < 1f && Mathf.Abs(currentPos.y - hidePos.y) < 1f)
            {
                this.enabled = false;
                rTrans.anchoredPosition = hidePos;
                up.anchoredPosition = hidePosUp;
                arrow.localEulerAngles = new Vector3(0f, 0f, 180);
            }
        }
    }
    public void SetBtnsPos(bool is5)
    {
        // flag mirrors the row for left-handed play by negating the x offsets.
        int flag = LocalDB.getLeftHand() ? -1 : 1;
        setting.anchoredPosition = new Vector2(begainPos.x * flag, begainPos.y);
        float posX = setting.anchoredPosition.x;
        int i = 1;
        int horDelta = horDelta4 * flag;
        // Example with begainPos.x = 0 and right hand: five buttons put setting, daily, game, hint
        // and undo at 0, 221, 442, 663 and 884; four buttons put setting, game, hint and undo at
        // 0, 295, 590 and 885.
        if (is5)
        {
            horDelta = horDelta5 * flag;
            daily.anchoredPosition = new Vector2(posX + horDelta * i++, setting.anchoredPosition.y);
            daily.gameObject.SetActive(true);
        }
        else
        {
            daily.gameObject.SetActive(false);
        }
        game.anchoredPosition = new Vector2(posX + horDelta * i++, setting.anchoredPosition.y);
        hint.anchoredPosition = new Vector2(posX + horDelta * i++, setting.anchoredPosition.y);
        undo.anchoredPosition = new Vector2(posX + horDelta * i++, setting.anchoredPosition.y);
    }
    /// <summary>
    /// Flips the target between shown and hidden and re-enables Update to animate there; calling it
    /// mid-slide reverses from the current position.
    /// </summary>
    public void updateState()
    {
        showing = !showing;
        this.enabled = true;
    }

    /// <summary>
    /// Swaps the outer pair (setting and undo) and the inner pair (daily or game with hint), which
    /// reverses the button order; in the five-button row game stays in the middle.
    /// </summary>
    public void exchangePos(bool is5)
    {
        Vector2 v2 = Vector2.zero;
        if (is5)
        {
            v2 = setting.anchoredPosition;
            setting.anchoredPosition = undo.anchoredPosition;
            undo.anchoredPosition = v2;

            v2 = daily.anchoredPosition;
            daily.anchoredPosition = hint.anchoredPosition;
            hint.anchoredPosition = v2;
        }
        else
        {
            v2 = setting.anchoredPosition;
            setting.anchoredPosition = undo.anchoredPosition;
            undo.anchoredPosition = v2;

            v2 = game.anchoredPosition;
            game.anchoredPosition = hint.anchoredPosition;
            hint.anchoredPosition = v2;
        }
    }

    public bool isTodayDailyNotDone()
    {
        DateTime day = System.DateTime.Today;
        DailyOfMonthData data = Global.dailydata == null ? null : Global.dailydata.Find(d => d.year == day.Year && d.month == day.Month);
        // With no record for this month yet, today counts as not done.
        return data == null || data.crowns[day.Day - 1] == 0;
    }

    public void showRedPoint(bool show)
    {
        redPoint.SetActive(show);
    }

    public void unableUndo()
    {
        undoImg.sprite = undoUnable;
        undoBtn.interactable = false;
    }

    public void enableUndo()
    {
        undoImg.sprite = undoEnable;
        undoBtn.interactable = true;
    }

    public void quitDailyMode()
    {
        MsgFacade.sendMsg(MsgDefine.MsgID.ShowDailyQuitDlg, true);
    }
}
