using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The texts of the current language, read from Resources/Languages/CODE.txt (one key=value a line), and
/// the font that writes them. Until a language is chosen, English is used. A text that is no key comes
/// back as it is.
/// </summary>
public static class Language
{
	private static Dictionary<string, string> texts;

	public static Font AssetFont { get; private set; }

	public static void SwitchLanguage(LanguageCode code)
	{
		texts = new Dictionary<string, string>();
		foreach (string line in Resources.Load<TextAsset>("Languages/" + code).text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (separator > 0)
			{
				texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
		AssetFont = Resources.Load<Font>("Fonts/" + code);
	}

	public static string Get(string key)
	{
		if (texts == null)
		{
			SwitchLanguage(LanguageCode.EN);
		}

		string text;
		return key != null && texts.TryGetValue(key, out text) ? text : key;
	}

	public static string Get(string key, Text text)
	{
		string value = Get(key);
		text.font = AssetFont;
		return value;
	}

	public static string Get(string key, TextMeshPro text)
	{
		return Get(key);
	}
}
