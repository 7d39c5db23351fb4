using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The stage being played, as GameStageManager builds it from the stage table: every monster of
/// it by its index, and the groups they come in.
/// </summary>
public class GameStageDataObject
{
	/// <summary>
	/// One monster: what the table gives it and where it stands in the fight.
	/// </summary>
	public class MonsterData
	{
		public GameObject gameObject;
		public string name;
		public int nType;				// Constants.MONSTERTYPE
		public int nHP;
		public int nHPMax;
		public int nAtk;
		public int nBlackSoul;
		public int nGroup;
		public bool bDead;
		public float fAttackTimer;		// seconds to its next blow while the hero is in reach
		public MonsterHP hpBar;			// its own HP label, made on its first hit
	}

	public Dictionary<int, GameObject> dictionaryMonsterObjects = new Dictionary<int, GameObject>();
	public List<MonsterData> listMonsters = new List<MonsterData>();
	public int nGroupCount;
}
