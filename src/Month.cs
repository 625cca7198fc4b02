/// <summary>
/// Calendar months numbered as DateTime.Month; the names are also localization keys.
/// </summary>
public enum Month
{
    January = 1,
    February,
    March,
    April,
    May,
    June,
    July,
    August,
    September,
    October,
    November,
    December
}
