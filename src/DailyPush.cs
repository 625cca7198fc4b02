/*
 * Reports at most once per calendar day that a daily notification is due, and only when a HasName
 * preference exists and daily push is enabled in LocalDB.
 */
using UnityEngine;

public class DailyPush
{
	public static bool isANewDay()
	{
		if (PlayerPrefs.HasKey ("HasName") && LocalDB.getDailyPush ()) {
						if (!LocalDB.isExistPreDate ()) {
								LocalDB.updatePreDate (System.DateTime.Today);
								return true;
						} else {
								System.TimeSpan time = System.DateTime.Today - LocalDB.preDate;
								if (time.Days >= 1) {
										LocalDB.updatePreDate (System.DateTime.Today);
										return true;
								}
								LocalDB.updatePreDate (System.DateTime.Today);
								return false;
						}
				}
		return false;
	}
}
