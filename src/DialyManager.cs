using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Brings the daily deal of a date into persistentDataPath/Daily, where Rules reads it.
/// </summary>
public class DialyManager
{
    static DialyManager instance;

    public static DialyManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DialyManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Copies Solitaire&lt;id&gt;True.txt from path (StreamingAssets/Solitaire/) into
    /// persistentDataPath/Daily and calls done(id). A date that has no file there gets one first
    /// from Rules.create, which writes it into that folder (Deck.saveDailyData); the deal comes
    /// from the date, so a date always gives the same deal, and the files keep it.
    /// </summary>
    public void GetDailyData(string path, Action<string> done, string id)
    {
        string name = Rules.RuleType.Solitaire.ToString() + id + "True";
        string file = Path.Combine(path, name + ".txt");
        if (!File.Exists(file))
        {
            AlphaGo.instance().dailyId = id;
            Rules.create(id);
            AlphaGo.instance().dailyId = null;
        }

        FileManager.CreateFile(Application.persistentDataPath, "Daily", name, File.ReadAllText(file));
        done(id);
    }
}
