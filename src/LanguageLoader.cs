using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's texts, read from the "KEY=text" lines of Resources/strings. A key without a text
/// gives the key itself.
/// </summary>
public static class LanguageLoader
{
    private static Dictionary<string, string> _strings;

    public static string GetString(string key)
    {
        if (_strings == null)
        {
            LoadStrings();
        }

        string text;
        return _strings.TryGetValue(key, out text) ? text : key;
    }

    private static void LoadStrings()
    {
        _strings = new Dictionary<string, string>();
        TextAsset file = Resources.Load<TextAsset>("strings");

        foreach (string line in file.text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            if (separator > 0)
            {
                _strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
            }
        }
    }
}
