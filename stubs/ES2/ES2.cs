// Stand-in for the Easy Save 2 plug-in (plain: one text file "save.es2" in Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

// File format: one entry a line, "key<TAB>type<TAB>value", type bool|int|float|string; in key and value
// a backslash, tab, newline and carriage return are written \\ \t \n \r. The file is read on every call.
public static class ES2
{
	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "save.es2"); } }

	public static bool Exists(string identifier)
	{
		return Read().ContainsKey(identifier);
	}

	public static T Load<T>(string identifier)
	{
		string[] entry;
		if (!Read().TryGetValue(identifier, out entry))
			throw new KeyNotFoundException("ES2: no data saved with identifier \"" + identifier + "\"");
		object value;
		switch (entry[0])
		{
			case "bool": value = entry[1] == "True"; break;
			case "int": value = int.Parse(entry[1], CultureInfo.InvariantCulture); break;
			case "float": value = float.Parse(entry[1], CultureInfo.InvariantCulture); break;
			default: value = entry[1]; break;
		}
		return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}

	public static void Save<T>(T param, string identifier)
	{
		// Only bool, int, float and string can be saved here, while Easy Save 2 also saves other
		// types such as Unity vectors and collections.
		string type = param is bool ? "bool" : param is int ? "int" : param is float ? "float" : param is string ? "string" : null;
		if (type == null)
			throw new NotSupportedException("ES2 stand-in: cannot save a " + typeof(T).Name);
		Dictionary<string, string[]> data = Read();
		data[identifier] = new string[] { type, Convert.ToString(param, CultureInfo.InvariantCulture) };
		Write(data);
	}

	static Dictionary<string, string[]> Read()
	{
		Dictionary<string, string[]> data = new Dictionary<string, string[]>();
		if (!File.Exists(FilePath))
			return data;
		foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
		{
			string[] parts = line.Split('\t');
			if (parts.Length == 3)
				data[Unescape(parts[0])] = new string[] { parts[1], Unescape(parts[2]) };
		}
		return data;
	}

	static void Write(Dictionary<string, string[]> data)
	{
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string[]> e in data)
			sb.Append(Escape(e.Key)).Append('\t').Append(e.Value[0]).Append('\t').Append(Escape(e.Value[1])).Append('\n');
		Directory.CreateDirectory(Application.persistentDataPath);
		string temp = FilePath + ".tmp";
		File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
		File.Move(temp, FilePath, true);
	}

	static string Escape(string s)
	{
		return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
	}

	static string Unescape(string s)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
			char c = s[++i];
			sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
		}
		return sb.ToString();
	}
}
