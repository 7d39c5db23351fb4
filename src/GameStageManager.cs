using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the selected stage from the stage table and moves it on: one group of monsters fights
/// at a time, the next one appears when the hero comes near it (at once in the game modes), a boss
/// group is shown by the boss camera first, and the last kill clears the stage. Keeps the playing
/// time, the pause and the black soul earned in this run.
/// </summary>
public class GameStageManager : MonoBehaviour
{
	const float kFirstGroupX = 300f;		// x of the first group; the hero starts at 0
	const float kGroupDistance = 800f;		// x between two groups of the stage game
	const float kMonsterDistance = 60f;		// x between two monsters of a group
	const float kSightDistance = 500f;		// a waiting group appears when the hero is this near

	static GameStageManager sharedInstance = null;
	public static GameStageManager GetSharedInstance()
	{
		return sharedInstance;
	}

	GameInformationStorage GIS;
	GameStageDataObject _stageData;
	System.DateTime _gameStartTime;
	double _playingTime;
	bool _isPause;
	float _lastTimeScale = 1f;
	int _addingBlackSoul;
	int _waitingGroup = -1;					// the next group, until it appears

	void Awake()
	{
		sharedInstance = this;
		GIS = GameInformationStorage.GetSharedInstance();
		GIS.InitEvolveMonsterKillAtOneStage();
		BuildStage();
	}

	void Start()
	{
		_gameStartTime = System.DateTime.Now;
		AudioManager.GetSharedInstance().PlayBGM(Constants.SOUND_BGM_GAME);
		SpawnGroup(0);
	}

	/// <summary>
	/// Game time, so a pause (time scale 0) stops the clock.
	/// </summary>
	void Update()
	{
		_playingTime += Time.deltaTime;
		CheckCharacterPositionEvent();
	}

	/// <summary>
	/// Reads the table's monsters, the difficulty's percent of their HP and attack, and the row of
	/// the selected act and floor (a wave game plays row -1 -1, a time attack -2 -2, whatever floor
	/// is selected): its groups, split by "|", each a list of monster names. The monsters stand
	/// hidden along x until their group appears.
	/// </summary>
	void BuildStage()
	{
		_stageData = new GameStageDataObject();
		Dictionary<string, string[]> monsters = new Dictionary<string, string[]>();
		int percent = 100;
		string groups = string.Empty;
		string stageKey = GIS.GetSelectedDungeonStage() + "\t" + GIS.GetSelectedDungeonIndex();
		if (GIS.GetGameType() == Constants.GAME_TYPE.WAVEGAME)
			stageKey = "-1\t-1";
		else if (GIS.GetGameType() == Constants.GAME_TYPE.TIMEATTACK)
			stageKey = "-2\t-2";
		foreach (string line in ((TextAsset)Resources.Load("InformationXML/Stages")).text.Split('\n'))
		{
			string[] field = line.Trim().Split('\t');
			if (field[0] == "monster")
				monsters[field[1]] = field;
			else if (field[0] == "difficulty" && int.Parse(field[1]) == GIS.GetStageDifficulty())
				percent = int.Parse(field[2]);
			else if (field[0] == "stage" && field[1] + "\t" + field[2] == stageKey)
				groups = field[3];
		}

		string[] groupList = groups.Split('|');
		_stageData.nGroupCount = groupList.Length;
		for (int g = 0; g < groupList.Length; g++)
		{
			string[] names = groupList[g].Trim().Split(' ');
			float groupX = kFirstGroupX + (GIS.GetGameType() == Constants.GAME_TYPE.STAGEGAME ? g * kGroupDistance : 0f);
			for (int i = 0; i < names.Length; i++)
			{
				string[] info = monsters[names[i]];
				GameStageDataObject.MonsterData monster = new GameStageDataObject.MonsterData();
				monster.name = names[i];
				monster.nType = int.Parse(info[2]);
				monster.nHPMax = monster.nHP = int.Parse(info[3]) * percent / 100;
				monster.nAtk = int.Parse(info[4]) * percent / 100;
				monster.nBlackSoul = int.Parse(info[5]);
				monster.nGroup = g;
				monster.gameObject = new GameObject(names[i]);
				monster.gameObject.transform.parent = transform;
				monster.gameObject.transform.localPosition = new Vector3(groupX + i * kMonsterDistance, (i % 3 - 1) * 50f, 0f);
				monster.gameObject.SetActive(false);
				_stageData.dictionaryMonsterObjects.Add(_stageData.listMonsters.Count, monster.gameObject);
				_stageData.listMonsters.Add(monster);
			}
		}
	}

	void SpawnGroup(int group)
	{
		_waitingGroup = -1;
		foreach (GameStageDataObject.MonsterData monster in _stageData.listMonsters)
		{
			if (monster.nGroup == group)
				monster.gameObject.SetActive(true);
		}
		GIS.SetLastMonsterGroup(group + 1);
		GameUIManager.GetSharedInstance().SetNaviActive(false);
		if (GIS.GetGameType() == Constants.GAME_TYPE.WAVEGAME)
			GameUIManager.GetSharedInstance().RunWaveInfoAction(group + 1);
		AudioManager.GetSharedInstance().PlaySoundEffect(AudioManager.SEType.SE_MonsterRegen_S);
	}

	/// <summary>
	/// A kill: once the killed monster's group is all dead, the stage is clear after the last
	/// group; otherwise the next group waits for the hero (the "GO" arrow), after the boss camera
	/// has shown its boss. The game modes send the next group at once.
	/// </summary>
	public void CheckSectorEvent(GameObject killedMonster)
	{
		GameStageDataObject.MonsterData killed = _stageData.listMonsters.Find(m => m.gameObject == killedMonster);
		if (killed == null || _stageData.listMonsters.Exists(m => m.nGroup == killed.nGroup && !m.bDead))
		{
			return;
		}

		int next = killed.nGroup + 1;
		if (next == _stageData.nGroupCount)
		{
			GameUIManager.GetSharedInstance().ProcessStageClear();
			return;
		}
		if (GIS.GetGameType() != Constants.GAME_TYPE.STAGEGAME)
		{
			SpawnGroup(next);
			return;
		}
		// After the boss camera the HUD asks again with the same kill: the group already waits.
		if (_waitingGroup == next)
		{
			return;
		}

		_waitingGroup = next;
		GameStageDataObject.MonsterData boss = _stageData.listMonsters.Find(m => m.nGroup == next && (int)Constants.MONSTERTYPE.MONSTER_TYPE_MID_BOSS <= m.nType);
		if (boss != null)
		{
			GameObject bossScene = new GameObject(boss.name);
			bossScene.transform.parent = transform;
			bossScene.transform.localPosition = boss.gameObject.transform.localPosition;
			CharacterManager.GetSharedInstance().GetPlayerGameObject().SetActive(false);
			GameUIManager.GetSharedInstance().RunBossCamera(bossScene, boss.name, boss.nType);
			return;
		}
		GameUIManager.GetSharedInstance().SetNaviActive(true);
	}

	/// <summary>
	/// The waiting group appears once the hero (back from the boss camera) is near it.
	/// </summary>
	public void CheckCharacterPositionEvent()
	{
		if (_waitingGroup < 0)
		{
			return;
		}

		GameObject player = CharacterManager.GetSharedInstance().GetPlayerGameObject();
		GameStageDataObject.MonsterData first = _stageData.listMonsters.Find(m => m.nGroup == _waitingGroup);
		if (player.activeSelf && first.gameObject.transform.localPosition.x - kSightDistance <= player.transform.localPosition.x)
		{
			SpawnGroup(_waitingGroup);
		}
	}

	/// <summary>
	/// Revives the fallen hero and tells the HUD.
	/// </summary>
	public void ContinueGame()
	{
		CharacterManager.GetSharedInstance().GetPlayerObject().Revive();
		GameUIManager.GetSharedInstance().PlayerResurrection();
	}

	public GameStageDataObject GetGameStageDataObject()	{ return _stageData; }

	public System.DateTime GetGameStartTime()	{ return _gameStartTime; }
	public double GetDoublePlayingTime()		{ return _playingTime; }
	public int GetIntegerPlayingTime()			{ return (int)_playingTime; }

	/// <summary>
	/// Stops time, or gives back the time scale from before the pause.
	/// </summary>
	public void PauseGame(bool isPause)
	{
		Time.timeScale = isPause ? 0f : _lastTimeScale;
	}

	/// <summary>
	/// While paused the heroes take no orders.
	/// </summary>
	public void SetPauseState(bool isPause)	{ _isPause = isPause; }
	public bool GetPauseState()				{ return _isPause; }

	public float GetLastTimeScale()				{ return _lastTimeScale; }
	public void SetLastTimeScale(float scale)	{ _lastTimeScale = scale; }

	public int GetAddingBlackSoulInGame()			{ return _addingBlackSoul; }
	public void SetAddingBlackSoulInGame(int soul)	{ _addingBlackSoul = soul; }
}
