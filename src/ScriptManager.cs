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
	private Dictionary<string, string> _popupTexts = new Dictionary<string, string>();
	private Dictionary<int, Dictionary<string, string>> _missions = new Dictionary<int, Dictionary<string, string>>();
	private static readonly string[] _missionKeys = { "name", "location", "complete", "rewardType", "reward", "icon", "title", "script" };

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
		_popupTexts.Clear();
		_missions.Clear();

		foreach (string line in textAsset.text.Split('\n'))
		{
			string[] fields = line.TrimEnd('\r').Split('\t');
			if (fields[0] == "label")
				_labels[int.Parse(fields[1])] = fields[2].Replace("\\n", "\n");
			else if (fields[0] == "popup")
				_popupTexts[fields[1]] = fields[2].Replace("\\n", "\n");
			else if (fields[0] == "tip")
				_tips.Add(fields[1]);
			else if (fields[0] == "mission")
			{
				Dictionary<string, string> mission = new Dictionary<string, string>();
				for (int i = 0; i < _missionKeys.Length; i++)
					mission[_missionKeys[i]] = fields[i + 2];
				_missions[int.Parse(fields[1])] = mission;
			}
		}
	}

	public string GetLabel(int id)
	{
		return _labels[id];
	}

	/// <summary>
	/// The popup's text, with the XX and YY slots that PopupManager fills.
	/// </summary>
	public string GetPopupTextScript(PopupManager.PopupType type)
	{
		return _popupTexts[type.ToString()];
	}

	/// <summary>
	/// One daily mission row: name, location, complete, rewardType, reward, icon, title and script.
	/// </summary>
	public Dictionary<string, string> GetMissionDictionary(int row)
	{
		return _missions[row];
	}

	public string GetRandomTip()
	{
		return _tips[Random.Range(0, _tips.Count)];
	}
}
