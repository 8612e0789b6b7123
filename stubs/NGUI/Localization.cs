// Stand-in for NGUI's Localization: the game's strings by key, read once from the text asset
// "Localization" (Resources.Load; the game ships it as src/Resources/Localization.txt).
// Format: a header line `KEY,English` (more columns would be more languages), then one line per
// string `KEY,Text`. A field may be in double quotes, where "" stands for a quote and commas are kept; the last column
// takes the rest of the line, commas included; the two characters \n stand for a newline.
// Get returns the key itself when the key or the file is missing.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static List<string> languages;
	static Dictionary<string, List<string>> strings;
	static string current;

	/// The language whose column Get reads; setting one the file lacks keeps the current one.
	public static string language
	{
		get
		{
			Load();
			return current;
		}
		set
		{
			Load();
			if (languages.IndexOf(value) > 0) current = value;
		}
	}

	public static string Get(string key)
	{
		Load();
		List<string> row;
		if (key == null || !strings.TryGetValue(key, out row)) return key;
		int column = languages.IndexOf(current);
		return column > 0 && column < row.Count ? row[column] : key;
	}

	static void Load()
	{
		if (strings != null) return;
		strings = new Dictionary<string, List<string>>();
		languages = new List<string>();
		current = "English";
		TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
		if (asset == null) return;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			if (line.Length == 0) continue;
			if (languages.Count == 0)
			{
				languages = Split(line, int.MaxValue);
				if (languages.Count > 1) current = languages[1];
				continue;
			}
			List<string> row = Split(line, languages.Count);
			strings[row[0]] = row;
		}
	}

	static List<string> Split(string line, int columns)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < line.Length && line[i + 1] == '"') field.Append(line[++i]);
				else quoted = false;
			}
			else if (c == '"' && field.Length == 0)
			{
				quoted = true;
			}
			else if (c == ',' && fields.Count < columns - 1)
			{
				fields.Add(field.ToString().Replace("\\n", "\n"));
				field.Length = 0;
			}
			else
			{
				field.Append(c);
			}
		}
		fields.Add(field.ToString().Replace("\\n", "\n"));
		return fields;
	}
}
