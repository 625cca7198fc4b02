/*
 * Saves the device id to PlayerPrefs and reads it back, returning a fixed default string when none
 * is saved.
 */
using UnityEngine;

public class PlayerData  {
	
	public static string PlayerName;

    public static void updateDeviceUid(string cloudId)
    {
        PlayerPrefs.SetString("Uid", cloudId);
    }

    public static string getDevictUid() {
        return PlayerPrefs.GetString("Uid", "tjb");
    }

	
}
