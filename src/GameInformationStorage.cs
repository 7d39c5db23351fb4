using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The parsed view of the save (DefineManager), kept on a GameObject named "GameInformationStorage"
/// that survives scene loads. Every change of saved data goes through DefineManager; ReloadData
/// parses the save again after a caller changed it there directly.
/// </summary>
public class GameInformationStorage : MonoBehaviour
{
	private static GameInformationStorage _sharedInstance;

	/// <summary>
	/// A red soul pack of the older bonus screen's shop: amount, price and its sale or bonus event
	/// (type 0 none, 1 discount, 2 bonus; rate in percent).
	/// </summary>
	public class RedSoulInAppGoodsInfo
	{
		public int nEventType;
		public int nEventReward;
		public int nEventRate;
		public int nEventPrice;
		public int nOriginIndex;
	}

	private static readonly RedSoulInAppGoodsInfo[] _redSoulInAppGoodsInfo =
	{
		new RedSoulInAppGoodsInfo { nEventReward = 10,   nEventPrice = 1100,   nOriginIndex = 0 },
		new RedSoulInAppGoodsInfo { nEventReward = 55,   nEventPrice = 6000,   nOriginIndex = 1 },
		new RedSoulInAppGoodsInfo { nEventReward = 120,  nEventPrice = 11000,  nOriginIndex = 2 },
		new RedSoulInAppGoodsInfo { nEventReward = 390,  nEventPrice = 33000,  nOriginIndex = 3 },
		new RedSoulInAppGoodsInfo { nEventReward = 700,  nEventPrice = 55000,  nOriginIndex = 4 },
		new RedSoulInAppGoodsInfo { nEventReward = 1500, nEventPrice = 110000, nOriginIndex = 5 },
	};

	// Attack of each weapon (the same ten for both heroes), each angel and each skill, and what
	// one level of enchant adds. A stored weapon level above 1000 is the evolved weapon, so it
	// gives more than any level before it.
	private static readonly int[] _weaponAtkTable		= { 10, 25, 45, 70, 100, 140, 190, 250, 320, 400 };
	private static readonly int[] _weaponLevelAtkTable	= { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
	private static readonly int[] _angelAtkTable		= { 5, 12, 22, 35, 50, 70, 95, 125, 160, 200 };
	private static readonly int[] _angelLevelAtkTable	= { 1, 1, 2, 2, 3, 3, 4, 4, 5, 5 };
	private static readonly int[] _amosSkillAtkTable	= { 150, 300, 500 };
	private static readonly int[] _andraSkillAtkTable	= { 120, 260, 450 };

	private int _gold;
	private int _blackSoul;
	private int _redSoul;

	private List<int> _amosWeaponList	= new List<int>();
	private List<int> _andraWeaponList	= new List<int>();
	private int _amosEquipmentWeapon;
	private int _andraEquipmentWeapon;
	private List<int> _angelList		= new List<int>();
	private int _equipmentAngel;
	private List<int> _miscList			= new List<int>();
	private List<int> _amosSkillList	= new List<int>();
	private List<int> _andraSkillList	= new List<int>();

	private CharacterType _currentCharacterType = CharacterType.AMOS;
	private DungeonType _selectedDungeonType = DungeonType.Easy;
	private int _selectedDungeonStage;			// act, 0 to 4
	private int _selectedDungeonIndex;			// floor of the act, 0 to 8
	private Constants.GAME_TYPE _gameType = Constants.GAME_TYPE.STAGEGAME;
	private bool _isPayMent;

	// Results of the run being played, read by the result boards.
	private int _bestComboCnt;
	private int _bestDamage;
	private int _damagedCnt;
	private int _monsterScore;
	private int _monsterKillCntForTimeAttack;
	private int _lastMonsterGroup;
	private int _gameTime;
	private Constants.PREVIOUS_STAGE_RESULT _prevStageResult = Constants.PREVIOUS_STAGE_RESULT.NONE;
	private string _selectedFriendID = string.Empty;

	public static GameInformationStorage GetSharedInstance()
	{
		if (_sharedInstance == null)
		{
			GameObject storage = new GameObject("GameInformationStorage");
			_sharedInstance = storage.AddComponent<GameInformationStorage>();
			DontDestroyOnLoad(storage);
		}
		return _sharedInstance;
	}

	void Awake()
	{
		ReloadData();
	}

	/// <summary>
	/// Parses every saved value again.
	/// </summary>
	public void ReloadData()
	{
		DefineManager define = DefineManager.Instance();
		_gold		= (int)define.GetDefine(DefineType.UserGold);
		_blackSoul	= (int)define.GetDefine(DefineType.UserBlackSoul);
		_redSoul	= (int)define.GetDefine(DefineType.UserRedSoul);

		_amosWeaponList		= ParseList(DefineType.WeaponAmos, out _amosEquipmentWeapon);
		_andraWeaponList	= ParseList(DefineType.WeaponAndra, out _andraEquipmentWeapon);
		_angelList			= ParseList(DefineType.Angel, out _equipmentAngel);
		_miscList			= ParseList(DefineType.Posion);
		_amosSkillList		= ParseList(DefineType.SkillAmos);
		_andraSkillList		= ParseList(DefineType.SkillAndra);
	}

	/// <summary>
	/// A saved list such as "0005, 1010, 0", whose last entry, the equipped index, is taken out.
	/// </summary>
	private List<int> ParseList(DefineType type, out int equipped)
	{
		List<int> list = ParseList(type);
		equipped = list[list.Count - 1];
		list.RemoveAt(list.Count - 1);
		return list;
	}

	private List<int> ParseList(DefineType type)
	{
		List<int> list = new List<int>();
		foreach (string item in DefineManager.Instance().GetDefine(type).ToString().Split(','))
			list.Add(int.Parse(item.Trim()));
		return list;
	}

	#region Goods

	public int GetGold()		{ return _gold; }
	public int GetBlackSoul()	{ return _blackSoul; }
	public int GetRedSoul()		{ return _redSoul; }

	public void AddGold(int amount)
	{
		_gold += amount;
		DefineManager.Instance().SetDefine(DefineType.UserGold, _gold);
	}

	public void AddBlackSoul(int amount)
	{
		_blackSoul += amount;
		DefineManager.Instance().SetDefine(DefineType.UserBlackSoul, _blackSoul);
	}

	public void AddRedSoul(int amount)
	{
		_redSoul += amount;
		DefineManager.Instance().SetDefine(DefineType.UserRedSoul, _redSoul);
	}

	public void UseBlackSoul(int amount)	{ AddBlackSoul(-amount); }
	public void UseRedSoul(int amount)		{ AddRedSoul(-amount); }

	public bool IsHaveBlackSoul(int amount)	{ return _blackSoul >= amount; }
	public bool IsHaveRedSoul(int amount)	{ return _redSoul >= amount; }

	#endregion

	#region Hero and equipment

	public CharacterType GetCurrentCharacterType() { return _currentCharacterType; }
	public void SetCurrentCharacterType(CharacterType type) { _currentCharacterType = type; }

	/// <summary>
	/// Levels of the hero's ten weapons: 0 not owned, above 1000 evolved.
	/// </summary>
	public List<int> GetWeaponList(CharacterType type)
	{
		return type == CharacterType.AMOS ? _amosWeaponList : _andraWeaponList;
	}

	public int GetEuipmenetWeapon(CharacterType type)
	{
		return type == CharacterType.AMOS ? _amosEquipmentWeapon : _andraEquipmentWeapon;
	}

	public List<int> GetCurrentCharacterWeaponList()	{ return GetWeaponList(_currentCharacterType); }
	public int GetCurrentCharacterEquipmenetWeapon()	{ return GetEuipmenetWeapon(_currentCharacterType); }

	public List<int> GetAngelList()	{ return _angelList; }
	public int GetEuipmenetAngel()	{ return _equipmentAngel; }
	public int GetAngelIndex()		{ return _equipmentAngel; }

	/// <summary>
	/// Counts of the ten items: [0] HP potions, [1] resurrections.
	/// </summary>
	public List<int> GetMiscList()		{ return _miscList; }
	public List<int> GetAmosSkillList()	{ return _amosSkillList; }
	public List<int> GetAndraSkillList()	{ return _andraSkillList; }

	/// <summary>
	/// Base attack of the weapon, doubled once it is evolved.
	/// </summary>
	public int GetWeaponAtk(CharacterType type, int index)
	{
		return _weaponAtkTable[index] * (GetWeaponList(type)[index] > 1000 ? 2 : 1);
	}

	/// <summary>
	/// Attack the weapon's level adds, with addLevel more levels (an enchant being previewed).
	/// </summary>
	public int GetWeaponBonusAtk(CharacterType type, int index, int addLevel)
	{
		return (GetWeaponList(type)[index] + addLevel) * _weaponLevelAtkTable[index];
	}

	public int GetAngelAtk(int index)
	{
		return _angelAtkTable[index];
	}

	public int GetAngelBonusAtk(int index, int addLevel)
	{
		return (_angelList[index] + addLevel) * _angelLevelAtkTable[index];
	}

	/// <summary>
	/// Attack of the skill at its level; a skill not bought (level 0) shows its first level.
	/// </summary>
	public int GetAmosSkillAtk(int index)
	{
		return _amosSkillAtkTable[index] * Mathf.Max(1, _amosSkillList[index]);
	}

	public int GetAndraSkillAtk(int index)
	{
		return _andraSkillAtkTable[index] * Mathf.Max(1, _andraSkillList[index]);
	}

	#endregion

	#region Stage

	public DungeonType GetSelectedDungeonType()				{ return _selectedDungeonType; }
	public void SetSelectedDungeonType(DungeonType type)	{ _selectedDungeonType = type; }
	public int GetStageDifficulty()							{ return (int)_selectedDungeonType; }
	public int GetSelectedDungeonStage()					{ return _selectedDungeonStage; }
	public void SetSelectedDungeonStage(int stage)			{ _selectedDungeonStage = stage; }
	public int GetSelectedDungeonIndex()					{ return _selectedDungeonIndex; }
	public void SetSelectedDungeonIndex(int index)			{ _selectedDungeonIndex = index; }

	public Constants.GAME_TYPE GetGameType()				{ return _gameType; }
	public void SetGameType(Constants.GAME_TYPE type)		{ _gameType = type; }

	public void SetCurrentDifficulty(int difficulty)		{ _selectedDungeonType = (DungeonType)difficulty; }

	/// <summary>
	/// The floor (dungeon) and act (stage) to play on that difficulty; the game modes use -1
	/// (wave) and -2 (time attack) in place of a stage.
	/// </summary>
	public void SetCurrentDungeonForDifficulty(int difficulty, int dungeon)
	{
		_selectedDungeonType = (DungeonType)difficulty;
		_selectedDungeonIndex = dungeon;
	}

	public void SetCurrentStageForDifficulty(int difficulty, int stage)
	{
		_selectedDungeonType = (DungeonType)difficulty;
		_selectedDungeonStage = stage;
	}

	public int GetCurrentDungeonForDifficulty(int difficulty)
	{
		return difficulty == (int)_selectedDungeonType ? _selectedDungeonIndex : 0;
	}

	/// <summary>
	/// The furthest open stage of the difficulty, act * 9 + floor, from the saved Dungeon_* value.
	/// </summary>
	public int GetClearDungeonStageIndex(int difficulty)
	{
		DefineType[] defines = { DefineType.Dungeon_Easy, DefineType.Dungeon_Normal, DefineType.Dungeon_Hard };
		return int.Parse(DefineManager.Instance().GetDefine(defines[difficulty]).ToString());
	}

	public void SetPrevStageResult(Constants.PREVIOUS_STAGE_RESULT result)	{ _prevStageResult = result; }

	/// <summary>
	/// The scene that the loading screen goes on to.
	/// </summary>
	public void SetNextScene(SceneManager.SceneType scene)
	{
		SceneManager.Instance._nextScene = scene;
	}

	public string GetSelectedFriendID()					{ return _selectedFriendID; }
	public void SetSelectedFriendID(string friendID)	{ _selectedFriendID = friendID; }

	/// <summary>
	/// Every game is played alone here: the multiplayer lobby is not part of this build.
	/// </summary>
	public bool GetIsMultiGame()	{ return false; }

	#endregion

	#region Results of the run

	/// <summary>
	/// Starts the results of a new run.
	/// </summary>
	public void InitEvolveMonsterKillAtOneStage()
	{
		_bestComboCnt = 0;
		_bestDamage = 0;
		_damagedCnt = 0;
		_monsterScore = 0;
		_monsterKillCntForTimeAttack = 0;
		_lastMonsterGroup = 0;
		_gameTime = 0;
	}

	/// <summary>
	/// Keeps the higher of the two; isReset takes the value as it is.
	/// </summary>
	public void SetBestComboCnt(int combo, bool isReset)	{ _bestComboCnt = isReset ? combo : Mathf.Max(_bestComboCnt, combo); }
	public int GetBestComboCnt()							{ return _bestComboCnt; }
	public void SetBestDamage(int damage, bool isReset)		{ _bestDamage = isReset ? damage : Mathf.Max(_bestDamage, damage); }
	public int GetBestDamage()								{ return _bestDamage; }

	/// <summary>
	/// Hits the hero took in this run.
	/// </summary>
	public int GetDamagedCnt()		{ return _damagedCnt; }
	public void AddDamagedCnt()		{ _damagedCnt++; }

	/// <summary>
	/// A kill adds the monster's score, and counts for the time attack.
	/// </summary>
	public void AddMonsterKill(int score)
	{
		_monsterScore += score;
		_monsterKillCntForTimeAttack++;
	}

	public int GetMonsterScore()					{ return _monsterScore; }
	public int GetMonsterKillCntForTimeAttack()		{ return _monsterKillCntForTimeAttack; }

	/// <summary>
	/// The last monster group (wave) reached in this run.
	/// </summary>
	public int GetLastMonsterGroup()				{ return _lastMonsterGroup; }
	public void SetLastMonsterGroup(int group)		{ _lastMonsterGroup = group; }

	public void SetGameTime(int seconds)	{ _gameTime = seconds; }

	/// <summary>
	/// Time penalty of the wave score: ten points a second played.
	/// </summary>
	public int GetTimeScore()				{ return _gameTime * 10; }

	public int GetStageScore(bool isClear)
	{
		return Mathf.Max(0, Constants.MinimumScore + _monsterScore + (isClear ? Constants.StageClearPoint : 0) - GetTimeScore());
	}

	public int GetCalcTimeAttackScore()
	{
		return Mathf.Max(0, _bestComboCnt + _monsterKillCntForTimeAttack + _monsterScore - _damagedCnt * 5500);
	}

	/// <summary>
	/// A time-attack score counts once at least one monster fell.
	/// </summary>
	public bool GetIsTimeAttackScoreSetting()	{ return _monsterKillCntForTimeAttack > 0; }

	public int GetWaveScore()							{ return PlayerPrefs.GetInt("WaveScore", 0); }
	public void SetWaveScore(int score)					{ PlayerPrefs.SetInt("WaveScore", score); PlayerPrefs.Save(); }
	public int GetTimeAttackKillScore()					{ return PlayerPrefs.GetInt("TimeAttackScore", 0); }
	public void SetTimeAttackKillScore(int score)		{ PlayerPrefs.SetInt("TimeAttackScore", score); PlayerPrefs.Save(); }

	#endregion

	#region Items

	public int GetPotion(int index)	{ return _miscList[index]; }

	/// <summary>
	/// Saves the ten item counts.
	/// </summary>
	public void SetPotions(int potion0, int potion1, int potion2, int potion3, int potion4, int potion5, int potion6, int potion7, int potion8, int potion9)
	{
		DefineManager.Instance().SetDefine(DefineType.Posion, string.Join(", ", new int[] { potion0, potion1, potion2, potion3, potion4, potion5, potion6, potion7, potion8, potion9 }));
		ReloadData();
	}

	#endregion

	#region Server

	/// <summary>
	/// This install's id on the game server, made on first use and kept in PlayerPrefs.
	/// </summary>
	public string GetUserID()
	{
		if (!PlayerPrefs.HasKey("UserID"))
		{
			PlayerPrefs.SetString("UserID", System.Guid.NewGuid().ToString("N"));
			PlayerPrefs.Save();
		}
		return PlayerPrefs.GetString("UserID");
	}

	public RedSoulInAppGoodsInfo GetRedSoulInAppGoodsInfo(int index)
	{
		return _redSoulInAppGoodsInfo[index];
	}

	/// <summary>
	/// Posts a change of goods to the game server as the encrypted "datas" field and logs its answer.
	/// </summary>
	public void PostGoodsInfoToServer(string url, int gold, int blackSoul, int redSoul, string callPos = "")
	{
		StartCoroutine(WaitForGoodsInfo(PostGoodsToServer(url, gold, blackSoul, redSoul), callPos));
	}

	/// <summary>
	/// Posts a change of goods of this user to the game server.
	/// </summary>
	public WWW PostGoodsToServer(string url, int gold, int blackSoul, int redSoul)
	{
		Hashtable hs = new Hashtable();
		hs.Add("gold", gold);
		hs.Add("blacksoul", blackSoul);
		hs.Add("redsoul", redSoul);
		return PostRecordToServer(url, hs);
	}

	/// <summary>
	/// Posts one record of this user to the game server: {"0": record} as the encrypted "datas" field.
	/// </summary>
	public WWW PostRecordToServer(string url, Hashtable record)
	{
		record["id"] = GetUserID();
		Hashtable resultHs = new Hashtable();
		resultHs.Add("0", record);

		WWWForm form = new WWWForm();
		form.AddField("datas", Encoder.AES_encrypt(JSONPaser.Encoding(resultHs)));
		return new WWW(url, form);
	}

	private IEnumerator WaitForGoodsInfo(WWW www, string callPos)
	{
		yield return www;
		PrintForFalg("PostGoodsInfoToServer result : " + Encoder.AES_decrypt(www.text) + (www.error != null ? "   error : " + www.error : "") + "   callPos : " + callPos);
	}

	public void PrintForFalg(string message)
	{
		Debug.Log(message);
	}

	#endregion

	/// <summary>
	/// True while a store purchase is under way, so the game does not pause or resume under it.
	/// </summary>
	public bool GetPayMent()				{ return _isPayMent; }
	public void SetPayMent(bool isPayMent)	{ _isPayMent = isPayMent; }
}
