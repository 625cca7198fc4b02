using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the text of key in the current language on the Text beside it, and again whenever it is
/// enabled or the language changes. An empty key shows nothing.
/// </summary>
public class Loaclize : MonoBehaviour
{
    public string key;

    public Text Text
    {
        get { return GetComponent<Text>(); }
    }

    void OnEnable()
    {
        OnLocalize();
    }

    public string Get()
    {
        return string.IsNullOrEmpty(key) ? string.Empty : Localization.Get(key);
    }

    public void OnLocalize()
    {
        Text.text = Get();
    }
}
