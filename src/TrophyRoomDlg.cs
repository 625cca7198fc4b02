/*
 * Shows a trophy room of monthly daily-challenge records, with one item per month counted from the
 * stored start month. For the selected month it shows the month name, a crown sprite and a
 * progress summary. Each show rebuilds the items and selects the current month's item by invoking
 * its OnClick. Items given data are reset with OnItemClickCallback, which clears the previous
 * selection through the remembered index and fills the summary.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XUtils;

public class TrophyRoomDlg : BaseUI
{
    public Loaclize monthTxt;
    public Image crown;
    public Loaclize content;

    public TrophyItem[] items;
    int preitem;

    private void Awake()
    {
        trans = transform;
    }

    public override void show(object body, Action showCompleteEvent)
    {
        base.show(body, showCompleteEvent);

        init();
    }   

    /// <summary>
    /// Item i is the month i months after the start month. Months up to the current one get their
    /// daily data, found by date; later months, and months with no data, are cleared.
    /// </summary>
    void init()
    {
        DateTime d;
        DateTime start = LocalDB.getStartMonth();
        DailyOfMonthData cur = Global.dailydata[LocalDB.getCurDailyData()];
        int curItem = 0;
        for (int i = 0; i < items.Length; i++)
        {
            d = start.AddMonths(i);
            DailyOfMonthData data = Global.dailydata.Find(m => m.year == d.Year && m.month == d.Month);
            if (data != null && (DateTime.Today.Year > d.Year || (DateTime.Today.Year == d.Year && DateTime.Today.Month >= d.Month)))
            {
                items[i].Reset(data, OnItemClickCallback);
                // This is a reference comparison against the current entry; if that entry is not
                // among the shown months, item 0 is selected.
                if (data == cur) curItem = i;
            }
            else
            {
                items[i].SetState(TrophyItem.State.None);
            }
        }

        // Set to -1 before the click so the callback has no earlier item to deselect.
        preitem = -1;
        items[curItem].OnClick();
    }

    public void OnItemClickCallback(TrophyItem item)
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());

        if(preitem >= 0)
        {
            items[preitem].ResetSelect();
        }

        preitem = item.id;

        int complete = item.data.count;
        int daysInMonth = DateTime.DaysInMonth(item.data.year, item.data.month);
        int less;

        // Targets are 7, 14 and 28 completed days, and less counts what remains to the next one:
        // 10 completed gives sumup2 with 4 left, while 28 or more gives sumup4 with 0.
        if (complete < 7)
        {
            content.key = "sumup1";
            less = 7 - complete;
        }
        else if (complete < 14)
        {
            content.key = "sumup2";
            less = 14 - complete;
        }
        else if (complete < 28)
        {
            content.key = "sumup3";
            less = 28 - complete;
        }
        else
        {
            content.key = "sumup4";
            less = 0;
        }

        // The localized text's @1, @2 and @3 markers become completed days, days in the month and
        // days remaining.
        string text = content.Get();
        text = text.Replace("@1", complete.ToString());
        text = text.Replace("@2", daysInMonth.ToString());
        text = text.Replace("@3", less.ToString());
        content.Text.text = text;
        content.gameObject.SetActive(true);

        // The month number is cast to the Month enum, and its name serves as the localization key.
        monthTxt.key = ((Month)item.data.month).ToString();
        monthTxt.OnLocalize();

        // The data's cup value indexes the crown sprite array directly.
        crown.sprite = Global.instance.crowns[item.data.cup];
    }

    public void OnDaily()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide();

        MsgFacade.sendMsg(MsgDefine.MsgID.ShowDailyDlg, 1);
    }

    public void OnClose()
    {
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        hide();
    }
}
