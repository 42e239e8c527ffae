/*
 * Uses English unless the system language is in the listed ones, then loads
 * Resources/Texts_<language> and keeps each id=text line as a LocationText under its trimmed id.
 * GetText loads the table on first use and gives null for a null or unknown id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public static class LocalizationManager
{
	// Idiomas que tiene el juego: hay un Resources/Texts_<idioma>.txt por cada uno.
	static readonly SystemLanguage[] languages = { SystemLanguage.English, SystemLanguage.Spanish };

	public static SystemLanguage UseLanguage = SystemLanguage.English;

	static Dictionary<string, LocationText> texts;

	public static void Init()
	{
		UseLanguage = SystemLanguage.English;
		foreach (SystemLanguage l in languages)
		{
			if (l == Application.systemLanguage)
				UseLanguage = l;
		}

		texts = new Dictionary<string, LocationText>();
		TextAsset asset = Resources.Load("Texts_" + UseLanguage) as TextAsset;
		// A missing file leaves an empty table, so every lookup gives null, with no retry.
		if (asset == null)
			return;

		StringReader reader = new StringReader(asset.text);
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			// Lines with no '=' or starting with one are skipped; text after the first '=' keeps
			// any later ones, and a repeated id replaces the earlier entry.
			int eq = line.IndexOf('=');
			if (eq <= 0)
				continue;
			string id = line.Substring(0, eq).Trim();
			texts[id] = new LocationText(id, line.Substring(eq + 1).Trim());
		}
		reader.Close();
	}

	public static LocationText GetText(string id)
	{
		if (texts == null)
			Init();

		LocationText lt;
		if (id != null && texts.TryGetValue(id, out lt))
			return lt;
		return null;
	}
}
