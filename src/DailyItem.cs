/*
 * DailyOfMonthData holds one month of daily-challenge results, and DailyItem renders one calendar
 * day from it. Awake finds the cell's child objects by path. Reset then binds an id, the month
 * data and a 1-based day, and must run before ResetState, OnOnClick or the Solved states, which
 * read crowns[day - 1]. ResetState shows the day as open or solved from its crown value. A click
 * moves it to a selected look and passes id, data and day to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyOfMonthData
{
    public int year;
    public int month;
    /// <summary>
    /// One entry per day of the month, with day 1 at index 0.
    /// </summary>
    public int[] crowns = new int[31];//0:uncomplete,1:perfect,2:complete
    public int cup;
    public int count;
}

public class DailyItem : MonoBehaviour
{
    DailyOfMonthData data;
    GameObject on;
    GameObject off;
    GameObject select;
    GameObject solved;
    GameObject solvedAndselect;

    Text dayOfOn;
    Text dayOfOff;
    Text dayOfSelect;

    string id;
    int day;

    GameObject crowna;
    GameObject crownb;
    GameObject crownc;
    GameObject crownd;

    public Action<string, DailyOfMonthData, int> callback;

    public State curState = State.None;

    private void Awake()
    {
        on = transform.Find("On").gameObject;
        off = transform.Find("Off").gameObject;
        select = transform.Find("Select").gameObject;
        solved = transform.Find("Solved").gameObject;
        solvedAndselect = transform.Find("SolveSelect").gameObject;

        dayOfOn = transform.Find("On/Day").GetComponent<Text>();
        // Off has no Day child; its text is on the Off object itself.
        dayOfOff = transform.Find("Off").GetComponent<Text>();
        dayOfSelect = transform.Find("Select/Day").GetComponent<Text>();

        crowna = transform.Find("Solved/A").gameObject;
        crownb = transform.Find("Solved/B").gameObject;
        crownc = transform.Find("SolveSelect/C").gameObject;
        crownd = transform.Find("SolveSelect/D").gameObject;
    }

    public void SetState(State newState)
    {
        // Repeated calls with the current state do nothing, so crown icons are not refreshed if
        // the data changed in between, and a fresh item asked for None keeps its prefab look.
        if (curState == newState)
            return;
        curState = newState;

        switch (newState)
        {
            case State.None:
                on.SetActive(false);
                off.SetActive(false);
                select.SetActive(false);
                solved.SetActive(false);
                solvedAndselect.SetActive(false);
                break;
            case State.Off:
                on.SetActive(false);
                off.SetActive(true);
                select.SetActive(false);
                solved.SetActive(false);
                solvedAndselect.SetActive(false);
                break;
            case State.On:
                on.SetActive(true);
                off.SetActive(false);
                select.SetActive(false);
                solved.SetActive(false);
                solvedAndselect.SetActive(false);
                break;
            case State.Select:
                on.SetActive(false);
                off.SetActive(false);
                select.SetActive(true);
                solved.SetActive(false);
                solvedAndselect.SetActive(false);
                break;
            case State.Solved:
                on.SetActive(false);
                off.SetActive(false);
                select.SetActive(false);
                solved.SetActive(true);
                solvedAndselect.SetActive(false);
                // Crown value 1 shows icon A and any other value shows B; ResetState only enters
                // Solved for nonzero values.
                if (data.crowns[day - 1] == 1)
                {
                    crowna.SetActive(true);
                    crownb.SetActive(false);
                }
                else
                {
                    crowna.SetActive(false);
                    crownb.SetActive(true);
                }
                break;
            case State.SolvedAndSelect:
                on.SetActive(false);
                off.SetActive(false);
                select.SetActive(false);
                solved.SetActive(false);
                solvedAndselect.SetActive(true);
                if (data.crowns[day - 1] == 1)
                {
                    crownc.SetActive(true);
                    crownd.SetActive(false);
                }
                else
                {
                    crownc.SetActive(false);
                    crownd.SetActive(true);
                }
                break;
        }
    }

    public void ResetState()
    {
        // Example: crowns[4] == 0 makes day 5 On, while 1 or 2 makes it Solved.
        if (data.crowns[day - 1] == 0)
        {
            SetState(State.On);
        }
        else
        {
            SetState(State.Solved);
        }
    }

    public void Reset(string id, DailyOfMonthData data, int day, Action<string, DailyOfMonthData, int> callback)
    {
        this.id = id;
        this.data = data;
        this.day = day;
        dayOfOn.text = dayOfOff.text = dayOfSelect.text = day.ToString();
        this.callback = callback;
    }

    public string GetID()
    {
        return id;
    }

    public void OnOnClick()
    {
        // Off and None cells ignore taps; a selected cell tapped again keeps its state but still
        // calls the callback.
        if (curState == State.Off || curState == State.None)
            return;
        AudioPlayer.instance.playSound(Global.GameSound.button.ToString());
        if (data.crowns[day - 1] == 0)
        {
            SetState(State.Select);
        }
        else
        {
            SetState(State.SolvedAndSelect);
        }

        //回调
        if (callback != null)
            callback.Invoke(id, data, day);
    }

    /// <summary>
    /// None is declared last, so it is not the enum's default value; curState is set to None
    /// explicitly.
    /// </summary>
    public enum State
    {
        On,
        Off,
        Select,
        Solved,
        SolvedAndSelect,
        None
    }
}
