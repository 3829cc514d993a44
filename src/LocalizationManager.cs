using System.Collections.Generic;
using System.Linq;
using GameState;
using TMPro;
using UnityEngine;

/// <summary>
/// Translates text keys through the locale table of the current language, read from
/// Resources/Locale; a language without its own table reads the English one. Setting the locale
/// localizes every live ILocalizable view again.
/// </summary>
public class LocalizationManager
{
    public const string DefaultLanguage = "english";

    private static LocalizationManager _instance;

    private string _language = DefaultLanguage;
    private Dictionary<string, string> _table;

    public static LocalizationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LocalizationManager();
            }
            return _instance;
        }
    }

    public string GetLanguage()
    {
        return _language;
    }

    public void SetLocale(string language)
    {
        SetLocale(language, false);
    }

    /// <summary>
    /// Notifications carry translated text, so they are scheduled again in the new language when asked.
    /// </summary>
    public void SetLocale(string language, bool rescheduleNotifications)
    {
        _language = string.IsNullOrEmpty(language) ? DefaultLanguage : language;
        var table = Resources.Load<TextAsset>("Locale/" + _language) ?? Resources.Load<TextAsset>("Locale/" + DefaultLanguage);
        _table = Parse(table);

        foreach (var view in Object.FindObjectsOfType<MonoBehaviour>().OfType<ILocalizable>())
        {
            view.DoLocalization();
        }

        if (rescheduleNotifications && GameStateBehaviour.Instance != null && GameStateBehaviour.Instance.Notifications != null)
        {
            GameStateBehaviour.Instance.Notifications.ScheduleNotifications();
        }
    }

    /// <summary>
    /// A key missing from the table is shown as it is, so a gap in the table is visible on screen.
    /// </summary>
    public string Translate(string locString)
    {
        if (_table == null)
        {
            SetLocale(_language);
        }
        string translation;
        return locString != null && _table.TryGetValue(locString, out translation) ? translation : locString;
    }

    public void MaybeSetChineseFontSettings(TextMeshProUGUI text)
    {
        SetFont(text);
    }

    public void MaybeSetChineseFontSettingsGame(TextMeshPro text)
    {
        SetFont(text);
    }

    /// <summary>
    /// Chinese needs its own font; every other language keeps the text's font.
    /// </summary>
    private void SetFont(TMP_Text text)
    {
        if (text != null && _language == "chinese")
        {
            text.font = Resources.Load<TMP_FontAsset>("Fonts/chinese");
        }
    }

    /// <summary>
    /// One entry a line, "key = text"; "\n" in a text stands for a line break.
    /// </summary>
    private static Dictionary<string, string> Parse(TextAsset table)
    {
        var result = new Dictionary<string, string>();
        if (table == null)
        {
            return result;
        }
        foreach (var line in table.text.Split('\n'))
        {
            var split = line.IndexOf('=');
            if (split > 0 && !line.StartsWith("#"))
            {
                result[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
            }
        }
        return result;
    }
}
