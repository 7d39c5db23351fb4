using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the text of the current Constants.SystemLanguage, read from Resources/Script/(chn|eng|jpn|kor):
/// one tab-separated entry a line ("label", "popup", "tip" or "mission").
/// </summary>
public class ScriptManager
{
	private static ScriptManager _instance;

	private Dictionary<int, string> _labels = new Dictionary<int, string>();
	private List<string> _tips = new List<string>();

	public static ScriptManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ScriptManager();
				_instance.LoadLanguageData();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Reads the file of Constants.SystemLanguage again, replacing the text held.
	/// </summary>
	public void LoadLanguageData()
	{
		string[] codes = { "chn", "eng", "jpn", "kor" };
		TextAsset textAsset = Resources.Load("Script/" + codes[(int)Constants.SystemLanguage]) as TextAsset;

		_labels.Clear();
		_tips.Clear();

		foreach (string line in textAsset.text.Split('\n'))
		{
			string[] fields = line.TrimEnd('\r').Split('\t');
			if (fields[0] == "label")
				_labels[int.Parse(fields[1])] = fields[2].Replace("\\n", "\n");
			else if (fields[0] == "tip")
				_tips.Add(fields[1]);
		}
	}

	public string GetLabel(int id)
	{
		return _labels[id];
	}

	public string GetRandomTip()
	{
		return _tips[Random.Range(0, _tips.Count)];
	}
}
