using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一种可选的语言：代码（如 en-US）和显示名
/// </summary>
public class Language
{
    public string language { get; set; }
    public string name { get; set; }
}

/// <summary>
/// language_config：可选的语言，第一种是默认语言
/// </summary>
public class LanguageConfig
{
    public List<Language> languages { get; set; }
}

/// <summary>
/// 本地化文本：按KEY取文本，参数按 string.Format 填入
/// </summary>
public class Localization
{
    private Dictionary<string, LocalText> _texts = new Dictionary<string, LocalText>();

    public void SetData(Dictionary<string, LocalText> texts)
    {
        _texts = texts ?? new Dictionary<string, LocalText>();
    }

    /// <summary>
    /// A missing key is logged and gives a text that is the key itself.
    /// </summary>
    public LocalText Get(string key, params object[] args)
    {
        LocalText text;
        if (key == null || !_texts.TryGetValue(key, out text))
        {
            Log.Warn("Localization: no text for key", key);
            text = new LocalText { key = key, text = key };
        }
        var result = text.Clone();
        if (args != null && args.Length > 0 && result.text != null)
        {
            result.text = string.Format(result.text, args);
        }
        return result;
    }

    public string GetText(string key, params object[] args)
    {
        return Get(key, args).text;
    }
}

/// <summary>
/// 语言管理：当前语言（选择保存在 PlayerPrefs）、语言配置和本地化文本
/// </summary>
public class LanguageManager
{
    private const string PREFS_KEY_LANGUAGE = "prefs_key_language";

    public LanguageConfig config { get; private set; }
    public Localization localization { get; private set; }

    public LanguageManager()
    {
        config = new LanguageConfig { languages = new List<Language>() };
        localization = new Localization();
    }

    /// <summary>
    /// The chosen language: the saved one if the config offers it, else the config's first.
    /// </summary>
    public string language
    {
        get
        {
            var saved = PlayerPrefs.GetString(PREFS_KEY_LANGUAGE, string.Empty);
            if (config.languages.Exists(l => l.language == saved))
            {
                return saved;
            }
            return config.languages.Count > 0 ? config.languages[0].language : saved;
        }
        set
        {
            PlayerPrefs.SetString(PREFS_KEY_LANGUAGE, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The display name of the chosen language.
    /// </summary>
    public string name
    {
        get
        {
            var current = language;
            var found = config.languages.Find(l => l.language == current);
            return found != null ? found.name : current;
        }
    }

    public void Init(string languageConfigJson)
    {
        config = JSON.Decode<LanguageConfig>(languageConfigJson);
        if (config.languages == null)
        {
            config.languages = new List<Language>();
        }
    }

    public void SetLocalizationData(Dictionary<string, LocalText> texts)
    {
        localization.SetData(texts);
    }
}
