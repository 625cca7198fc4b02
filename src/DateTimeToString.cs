/*
 * Draws a debug button that, when pressed, submits fixed scores to four IvyCloud leaderboards,
 * each named by a Global rank name with the digits 32 appended.
 */
using UnityEngine;
using IvyCloudSDK.WebAPI;
using IvyCloudSDK;

public class DateTimeToString : MonoBehaviour
{  


	public DateTimeToString()
	{

	}

    private void SendData()
    {        
        IvyCloud.Instance.SubmitScore(Global.RANK_DATA_HIGHSCORE_NAME + 32, 11000, "[]");
        IvyCloud.Instance.SubmitScore(Global.RANK_DATA_FEWESTMOVES_NAME + 32, 135, "[]");
        IvyCloud.Instance.SubmitScore(Global.RANK_DATA_SHORTTIME_NAME + 32, 70, "[]");
        IvyCloud.Instance.SubmitScore(Global.RANK_DATA_FIRSTGAME_NAME + 32, 11000, "[]");
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(100, 100, 100, 100), "Auto_SendData"))
            SendData();
    }
}
