/*
 * Activates this object for three seconds and then, in Daily mode, keeps it up until the victory
 * data reports loaded. It then hides itself and requests the win dialog that fits the game mode.
 * In Random, VegasMode and Winning modes it asks for the new-record dialog instead when
 * IsNewRecord() holds.
 */
using System.Collections;
using UnityEngine;

public class AllCleared : MonoBehaviour
{
    public void show()
	{
        gameObject.SetActive(true);
        StartCoroutine(OnClose(Game.instance.getGameMode() == Game.GameMode.Daily));
    }

    public void hide()
	{
		switch (Game.instance.getGameMode())
		{
			case Game.GameMode.Random:
			case Game.GameMode.VegasMode:
			case Game.GameMode.Winning:
				if (Game.instance.IsNewRecord())
				{
					MsgFacade.sendMsg(MsgDefine.MsgID.ShowNewRecordDlg);
				}
				else
				{
					MsgFacade.sendMsg(MsgDefine.MsgID.ShowWinDlg);
				}
				break;
			case Game.GameMode.Daily:
				MsgFacade.sendMsg(MsgDefine.MsgID.ShowDailyWinDlg);
				break;
			default:
				MsgFacade.sendMsg(MsgDefine.MsgID.ShowWinDlg);
				break;
		}
			
		gameObject.SetActive(false);
    }

    private IEnumerator OnClose(bool daily)
	{
	    yield return new WaitForSeconds(3f);
	    float time = 0f;
	    if (daily)
	    {
		    while (!Game.instance.GetVivtoryLoaded())
		    {
			    time += Time.unscaledDeltaTime;
			    // After ten unscaled seconds of waiting, it marks the victory as loaded through
			    // SetVictoryLoaded and cancels the ranking download rather than keep waiting.
			    if (time >= 10)
			    {
				    Game.instance.SetVictoryLoaded(true);
				    NetManager.CancleLoadRankingData();
			    }
			    yield return null;
		    }
	    }
	    hide();
    }
}
