using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of Resources/Translations, one "key=text" a line; {0} in a text stands for the first
/// argument.
/// </summary>
public class TranslationBase
{
    static TranslationBase s_instance;
    readonly Dictionary<string, string> m_texts = new Dictionary<string, string>();

    public static TranslationBase Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new TranslationBase();
            return s_instance;
        }
    }

    TranslationBase()
    {
        foreach (var line in Resources.Load<TextAsset>("Translations").text.Split('\n'))
        {
            int split = line.IndexOf('=');
            if (split > 0)
                m_texts[line.Substring(0, split)] = line.Substring(split + 1).TrimEnd('\r');
        }
    }

    public string GetTranslationFor(string key, string[] args)
    {
        return string.Format(m_texts[key], args);
    }
}
