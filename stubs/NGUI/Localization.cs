// Stand-in for NGUI's Localization (reads the NGUI CSV text asset "Localization").
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string mLanguage = "English";
	static Dictionary<string, string> mTexts;

	public static string language
	{
		get { return mLanguage; }
		set { if (mLanguage != value) { mLanguage = value; mTexts = null; } }
	}

	// The text of the key in the current language (English where it has none); the key itself if unknown.
	public static string Get(string key)
	{
		string text;
		return key != null && Texts().TryGetValue(key, out text) ? text : key;
	}

	static Dictionary<string, string> Texts()
	{
		if (mTexts != null) return mTexts;
		mTexts = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return mTexts;
		List<List<string>> rows = ReadCSV(asset.text);
		if (rows.Count == 0) return mTexts;
		int english = Mathf.Max(1, rows[0].IndexOf("English"));
		int column = rows[0].IndexOf(mLanguage);
		if (column < 1) column = english;
		for (int i = 1; i < rows.Count; i++)
		{
			List<string> row = rows[i];
			if (row.Count < 2 || row[0].Length == 0) continue;
			string text = column < row.Count ? row[column] : "";
			if (text.Length == 0 && english < row.Count) text = row[english];
			mTexts[row[0]] = text.Replace("\\n", "\n");
		}
		return mTexts;
	}

	// Rows of fields; a field may be double-quoted (with "" for a quote and line breaks inside).
	static List<List<string>> ReadCSV(string csv)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < csv.Length; i++)
		{
			char c = csv[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < csv.Length && csv[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
			else if (c == '\n') { row.Add(field.ToString()); field.Length = 0; rows.Add(row); row = new List<string>(); }
			else if (c != '\r') field.Append(c);
		}
		if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
		return rows;
	}
}
