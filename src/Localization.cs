using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts by key for the chosen language, read from Resources/Localization/&lt;language&gt;, one
/// "key = value" per line. Until a language is set, the one stored by LocalDB (an index into
/// knownLanguages) is used. A key with no text gives the key itself.
/// </summary>
public static class Localization
{
    public static string[] knownLanguages = { "English", "French" };

    private static Dictionary<string, string> texts;

    /// <summary>
    /// Loads the language and refreshes every live Loaclize.
    /// </summary>
    public static string Language
    {
        set
        {
            load(value);
            foreach (Loaclize l in Object.FindObjectsOfType(typeof(Loaclize)))
            {
                l.OnLocalize();
            }
        }
    }

    public static string Get(string key)
    {
        if (texts == null)
        {
            load(knownLanguages[LocalDB.getLanguageId()]);
        }
        string text;
        if (texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    private static void load(string language)
    {
        texts = new Dictionary<string, string>();
        TextAsset data = Resources.Load<TextAsset>("Localization/" + language);
        foreach (string line in data.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq > 0)
            {
                texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }
    }
}
