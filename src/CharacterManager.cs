using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The two heroes (Amos "Player1", Andra "Player2"), each with its angel and weapon trail, one of
/// them in the fight at a time; takes the HUD's orders for the current hero, strikes the monsters
/// and lets the monsters in reach strike back.
/// </summary>
public class CharacterManager : MonoBehaviour
{
	const float kReach = 150f;				// on x, for the hero's blows and the monsters'
	const float kSkillReach = 300f;			// on x, for Amos's skills
	const float kMonsterAttackTime = 1f;	// between two blows of a monster
	const float kFireballHitRange = 60f;
	const float kFireballSpeed = 900f;
	static readonly float[] kSkillCoolTime = { 5f, 8f, 12f };

	static CharacterManager sharedInstance = null;
	public static CharacterManager GetSharedInstance()
	{
		return sharedInstance;
	}

	GameInformationStorage GIS;
	PlayerObject[] _players = new PlayerObject[2];
	GameObject[] _angels = new GameObject[2];
	int _current;
	GameObject _lastKilledMonster;
	Transform _camera;
	List<GameObject> _unvisibleMonsters = new List<GameObject>();

	void Awake()
	{
		sharedInstance = this;
		GIS = GameInformationStorage.GetSharedInstance();
		for (int i = 0; i < _players.Length; i++)
		{
			GameObject hero = new GameObject("Player" + (i + 1));
			hero.transform.parent = transform;
			_angels[i] = new GameObject("Angel" + (i + 1));
			_angels[i].transform.parent = hero.transform;
			_angels[i].transform.localPosition = new Vector3(-60f, 80f, 0f);

			GameObject weapon = new GameObject("Weapon");
			weapon.transform.parent = hero.transform;
			Transform tip = new GameObject("Tip").transform;
			tip.parent = weapon.transform;
			tip.localPosition = new Vector3(0f, 80f, 0f);
			WeaponTrailController weaponTrail = weapon.AddComponent<WeaponTrailController>();
			weaponTrail._basePoint = weapon.transform;
			weaponTrail._tipPoint = tip;

			_players[i] = hero.AddComponent<PlayerObject>();
			_players[i].Init((CharacterType)i, weaponTrail);
		}
		_current = (int)GIS.GetCurrentCharacterType();
		_players[1 - _current].gameObject.SetActive(false);
	}

	void Start()
	{
		_camera = Camera.main.transform;
	}

	List<GameStageDataObject.MonsterData> Monsters()
	{
		return GameStageManager.GetSharedInstance().GetGameStageDataObject().listMonsters;
	}

	/// <summary>
	/// Keeps the camera on the hero, finds the hero's closest monster and the monsters off screen;
	/// each monster in reach of a standing hero strikes once a second.
	/// </summary>
	void Update()
	{
		PlayerObject player = GetPlayerObject();
		_camera.position = new Vector3(player.transform.position.x, _camera.position.y, _camera.position.z);
		GameStageDataObject.MonsterData closest = GetNearestMonster(player.transform.localPosition.x, kReach);
		player.closestMonster = closest == null ? null : closest.gameObject;

		_unvisibleMonsters.Clear();
		foreach (GameStageDataObject.MonsterData monster in Monsters())
		{
			if (monster.bDead || !monster.gameObject.activeSelf) continue;
			float distance = Mathf.Abs(monster.gameObject.transform.localPosition.x - player.transform.localPosition.x);
			if (Screen.width * 0.5f < distance) _unvisibleMonsters.Add(monster.gameObject);

			if (kReach < distance || player.IsDead() || !player.gameObject.activeSelf)
			{
				monster.fAttackTimer = kMonsterAttackTime;
				continue;
			}
			monster.fAttackTimer -= Time.deltaTime;
			if (0f < monster.fAttackTimer) continue;
			monster.fAttackTimer = kMonsterAttackTime;
			StrikePlayer(monster);
		}
	}

	/// <summary>
	/// A blow of the monster: a dashing hero evades it; a hit breaks the combo, and a hero brought
	/// to 0 HP falls and the HUD offers to continue.
	/// </summary>
	void StrikePlayer(GameStageDataObject.MonsterData monster)
	{
		PlayerObject player = GetPlayerObject();
		GameUIManager ui = GameUIManager.GetSharedInstance();
		if (player.IsDashing())
		{
			ui.EvadeAttack();
			return;
		}

		player.Damage(monster.nAtk);
		GIS.AddDamagedCnt();
		ui.CancelCombo();
		ui.PlayDamagedEffect();
		ui.PlayWarningEffect();
		ui.ShowLabel("-" + monster.nAtk, GameUIManager.LABEL_TYPE.LABEL_TYPE_HP_LOSS, player.transform);
		if (player.IsDead())
		{
			ui.GameContinue();
		}
	}

	/// <summary>
	/// The nearest live monster in the fight within reach of x, or null.
	/// </summary>
	public GameStageDataObject.MonsterData GetNearestMonster(float x, float reach)
	{
		GameStageDataObject.MonsterData nearest = null;
		foreach (GameStageDataObject.MonsterData monster in Monsters())
		{
			float distance = Mathf.Abs(monster.gameObject.transform.localPosition.x - x);
			if (!monster.bDead && monster.gameObject.activeSelf && distance <= reach)
			{
				nearest = monster;
				reach = distance;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Damage to a monster: its HP bars, the damage number and the combo; at 0 HP the kill is
	/// counted, its black soul earned and the stage told.
	/// </summary>
	public void HitMonster(GameStageDataObject.MonsterData monster, int damage, bool isCritical = false)
	{
		GameUIManager ui = GameUIManager.GetSharedInstance();
		GameStageManager stage = GameStageManager.GetSharedInstance();
		monster.nHP = Mathf.Max(0, monster.nHP - damage);
		float percentage = 100f * monster.nHP / monster.nHPMax;
		if (monster.hpBar == null)
		{
			monster.hpBar = ui.CreateHPLabelForMonster(monster.nType);
		}
		monster.hpBar.transform.position = monster.gameObject.transform.position + new Vector3(0f, 120f, 0f);
		monster.hpBar.SetHPPercent(percentage, monster.name);
		ui.ShowMonsterHP(percentage, monster.nType, monster.name);
		DamageLabelManager.GetSharedInstance().OutDamage(Camera.main.WorldToScreenPoint(monster.gameObject.transform.position), damage, isCritical);
		ui.ShowHitCombo();
		if (0 < monster.nHP)
		{
			return;
		}

		// The counter reads the live monsters with this one still among them.
		ui.MonsterCounter();
		monster.bDead = true;
		monster.gameObject.SetActive(false);
		Destroy(monster.hpBar.gameObject);
		stage.SetAddingBlackSoulInGame(stage.GetAddingBlackSoulInGame() + monster.nBlackSoul);
		ui.ShowBlackSoul();
		GIS.AddMonsterKill(monster.nHPMax);
		MissionManager.Instance().KillMonster(monster.name);
		_lastKilledMonster = monster.gameObject;
		stage.CheckSectorEvent(monster.gameObject);
	}

	bool IsTakingOrders()
	{
		return !GameStageManager.GetSharedInstance().GetPauseState();
	}

	public void MoveCharacter(Vector2 direction)
	{
		if (IsTakingOrders()) GetPlayerObject().Move(direction);
	}

	public void DashCharacter(Vector2 direction)
	{
		if (IsTakingOrders()) GetPlayerObject().Dash(direction);
	}

	public void IdleAction()
	{
		GetPlayerObject().Idle();
	}

	/// <summary>
	/// A swing at the closest monster.
	/// </summary>
	void Attack()
	{
		PlayerObject player = GetPlayerObject();
		GameStageDataObject.MonsterData target = GetNearestMonster(player.transform.localPosition.x, kReach);
		if (IsTakingOrders() && player.Attack() && target != null)
		{
			// One swing in ten is a critical hit, for double damage.
			bool isCritical = Random.value < 0.1f;
			HitMonster(target, player.GetAttack() * (isCritical ? 2 : 1), isCritical);
		}
	}

	/// <summary>
	/// The attack button held: a swing each time the last one is over.
	/// </summary>
	public void AttackSpecial()
	{
		Attack();
	}

	/// <summary>
	/// The attack button let go: a tap swings once; a hold stops with the swing under way.
	/// </summary>
	public void AttackEnd(bool isShortPress)
	{
		if (isShortPress) Attack();
	}

	public void Skill1() { UseSkill(0); }
	public void Skill2() { UseSkill(1); }
	public void Skill3() { UseSkill(2); }

	/// <summary>
	/// An owned skill whose cooldown is over: Amos strikes every monster in the skill's reach,
	/// Andra shoots a fireball at the nearest monster (or straight ahead).
	/// </summary>
	void UseSkill(int index)
	{
		PlayerObject player = GetPlayerObject();
		bool isAmos = player.GetCharacterType() == CharacterType.AMOS;
		List<int> skills = isAmos ? GIS.GetAmosSkillList() : GIS.GetAndraSkillList();
		if (!IsTakingOrders() || 0 == skills[index] || !player.UseSkill(index, kSkillCoolTime[index]))
		{
			return;
		}

		float x = player.transform.localPosition.x;
		if (isAmos)
		{
			foreach (GameStageDataObject.MonsterData monster in Monsters())
			{
				if (!monster.bDead && monster.gameObject.activeSelf && Mathf.Abs(monster.gameObject.transform.localPosition.x - x) <= kSkillReach)
					HitMonster(monster, GIS.GetAmosSkillAtk(index));
			}
			return;
		}
		GameStageDataObject.MonsterData target = GetNearestMonster(x, float.MaxValue);
		Vector3 targetPosition = target == null ? player.transform.position + Vector3.right : target.gameObject.transform.position;
		FireballManager.GetSharedInstance().ShootFireball(index, player.transform, targetPosition, GIS.GetAndraSkillAtk(index), kFireballHitRange, kFireballSpeed);
	}

	/// <summary>
	/// Heals the hero by half its HP (the HUD has spent the potion).
	/// </summary>
	public void UseHPPotion()
	{
		PlayerObject player = GetPlayerObject();
		int healed = player.Heal(player.GetHPMax() / 2);
		GameUIManager.GetSharedInstance().ShowLabel("+" + healed, GameUIManager.LABEL_TYPE.LABEL_TYPE_HP_GAIN, player.transform);
	}

	/// <summary>
	/// The other hero takes over where the current one stands.
	/// </summary>
	public void SwapPlayers()
	{
		PlayerObject before = GetPlayerObject();
		before.Idle();
		_current = 1 - _current;
		GetPlayerObject().transform.localPosition = before.transform.localPosition;
		before.gameObject.SetActive(false);
		GetPlayerObject().gameObject.SetActive(true);
	}

	public PlayerObject GetPlayerObject()		{ return _players[_current]; }
	public GameObject GetPlayerGameObject()		{ return _players[_current].gameObject; }
	public GameObject GetAngelFirstGameObject()	{ return _angels[0]; }
	public GameObject GetAngelSecondGameObject()	{ return _angels[1]; }

	/// <summary>
	/// Seconds left of the named hero's skill cooldown; below 0 when it is ready.
	/// </summary>
	public float GetPlayerSkillCoolTimer(int index, string characterName)
	{
		return System.Array.Find(_players, p => p.GetCharacterName() == characterName).GetSkillCoolTimer(index);
	}

	/// <summary>
	/// Monsters of the stage not killed yet, those still to appear included.
	/// </summary>
	public int GetLiveMonsterCounter()
	{
		return Monsters().FindAll(m => !m.bDead).Count;
	}

	/// <summary>
	/// Live monsters in the fight more than half a screen away from the hero.
	/// </summary>
	public List<GameObject> GetUnvisibleMonsterList()	{ return _unvisibleMonsters; }

	public GameObject GetLastKilledMonsterBeforeBossScene()	{ return _lastKilledMonster; }
}
