/*
 * Draws an on-screen AUTOPLAY button that stops the auto-prompt timer and then toggles the rules'
 * auto-play on or off with each press.
 */
using UnityEngine;

public class AutoPlay : MonoBehaviour
{
    private bool isautoplay = false;

    void OnGUI()
	{
		if (GUI.Button(new Rect(Screen.width - 100, 300, 100, 100), "AUTOPLAY"))
        {
            Game.instance.stopCheckAutoPromptTimer();
            if(isautoplay == false)
			{
                isautoplay = true;
			    Game.instance.getRules().startAutoPlay(0.06f);
			}
			else
			{
                isautoplay = false;
                Game.instance.getRules().stopAutoPlay();
			}  
        }
    }
}
