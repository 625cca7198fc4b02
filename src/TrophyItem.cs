/*
 * A monthly trophy tile that shows its month's name and a cup level. Its background and crown
 * sprites are chosen by state. Reset loads a month's data and maps its cup value to a state.
 * OnClick marks the tile selected by showing bound and reports it through callback. ResetSelect
 * clears that mark.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TrophyItem : MonoBehaviour
{
    /// <summary>
    /// State order matches the sprite indices: Ing uses bgs and crowns index 0, Tong 1, Yin 2 and
    /// Jin 3. Each array needs at least four entries.
    /// </summary>
    public enum State
    {
        None,
        Ing,
        Tong,
        Yin,
        Jin
    }

    public State curstate;

    public Image bg;
    public GameObject ing;
    public Text content;
    public Image crown;
    public Sprite[] bgs;

    public Loaclize monthTxt;
    public GameObject bound;

    public DailyOfMonthData data;
    public int id;
    public Action<TrophyItem> callback;

    public void SetState(State newstate)
    {

        // Setting the current state again does nothing, but for Ing, whose content visibility
        // depends on the month of the tile's data.
        if (curstate == newstate && newstate != State.Ing)
        {
            return;
        }

        curstate = newstate;
        switch (curstate)
        {
            case State.None:
                // None only hides the ing object and keeps the last sprites.
                ing.SetActive(false);
                break;
            case State.Ing:
                ing.SetActive(true);
                content.gameObject.SetActive(false);
				// Content is shown only for the tile whose month is the current calendar month.
				if (System.DateTime.Today.Month == data.month && System.DateTime.Today.Year == data.year) 
				{
					content.gameObject.SetActive (true);
				}
                bg.sprite = bgs[0];
                crown.sprite = Global.instance.crowns[0];
                break;
            case State.Tong:
                ing.SetActive(true);
                content.gameObject.SetActive(false);
                bg.sprite = bgs[1];
                crown.sprite = Global.instance.crowns[1];
                break;

            case State.Yin:
                ing.SetActive(true);
                content.gameObject.SetActive(false);
                bg.sprite = bgs[2];
                crown.sprite = Global.instance.crowns[2];
                break;

            case State.Jin:
                ing.SetActive(true);
                content.gameObject.SetActive(false);
                bg.sprite = bgs[3];
                crown.sprite = Global.instance.crowns[3];
                break;

            default:
                break;
        }
    }

    public void Reset(DailyOfMonthData data, Action<TrophyItem> callback)
    {
        bound.SetActive(false);
        // The month number is cast to Month, and its name becomes the localisation key. The text
        // is then relocalised immediately.
        monthTxt.key = ((Month)data.month).ToString();
        monthTxt.OnLocalize();
        // data must be assigned before SetState, because the Ing case reads data.month and
        // data.year.
        this.data = data;
        int cup = data.cup;
        this.callback = callback;
        // Cup values map as 0 to Ing, 1 to Tong, 2 to Yin and 3 to Jin. Any other value leaves the
        // previous state in place.
        if (cup == 0)
        {
            SetState(State.Ing);
        }
        else if (cup == 1)
        {
            SetState(State.Tong);
        }
        else if (cup == 2)
        {
            SetState(State.Yin);
        }
        else if (cup == 3)
        {
            SetState(State.Jin);
        }
    }

    public void OnClick()
    {
        // A tile in None, or one already selected, ignores clicks, so callback fires once per
        // selection.
        if(curstate == State.None || bound.activeInHierarchy)
        {
            return;
        }
        bound.SetActive(true);
        if(callback != null)
        {
            callback(this);
        }
    }

    public void ResetSelect()
    {
        bound.SetActive(false);
    }
}
