/// <summary>
/// Names of the known languages as the language chooser shows them, each in its own language.
/// </summary>
public static class LanguageSelect
{
    public static string TranslateLanguageName(int id)
    {
        switch (Localization.knownLanguages[id])
        {
            case "French":
                return "Français";
            default:
                return Localization.knownLanguages[id];
        }
    }
}
