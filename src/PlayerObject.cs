using UnityEngine;

/// <summary>
/// One hero, "Player1" (Amos) or "Player2" (Andra): its HP, the animation it plays (idle, run,
/// dash, attack, skill, die), its moving, dashing and swinging, and its skill cooldowns.
/// </summary>
public class PlayerObject : MonoBehaviour
{
	const int kHPMax = 500;
	const float kMoveSpeed = 300f;
	const float kDashSpeed = 900f;
	const float kDashTime = 0.25f;
	const float kActionTime = 0.4f;		// one swing or skill

	/// <summary>
	/// The nearest live monster within the hero's reach, or null; CharacterManager sets it.
	/// </summary>
	public GameObject closestMonster;

	CharacterType _type;
	WeaponTrailController _weaponTrail;
	int _hp = kHPMax;
	int _comboAttackRatio = 100;
	string _animationName = "idle";
	Vector2 _moveDirection = Vector2.zero;
	Vector2 _dashDirection;
	float _dashTimer = -1f;
	float _actionTimer = -1f;
	float[] _skillCoolTimer = { -1f, -1f, -1f };

	public void Init(CharacterType type, WeaponTrailController weaponTrail)
	{
		_type = type;
		_weaponTrail = weaponTrail;
		_weaponTrail.TrailEffectOn(false);
	}

	public CharacterType GetCharacterType()	{ return _type; }
	public string GetCharacterName()			{ return "Player" + ((int)_type + 1); }
	public string GetCurrentPlayerAnimationName()	{ return _animationName; }
	public int GetHP()		{ return _hp; }
	public int GetHPMax()	{ return kHPMax; }
	public bool IsDead()	{ return _hp <= 0; }
	public bool IsDashing()	{ return 0f <= _dashTimer; }

	/// <summary>
	/// A hero can hand over to the other one unless it has fallen or is dashing.
	/// </summary>
	public bool IsAvailable()	{ return !IsDead() && !IsDashing(); }

	/// <summary>
	/// Percent of the attack that the combo gives (100 without one).
	/// </summary>
	public void SetComboAttackRatio(int ratio)	{ _comboAttackRatio = ratio; }

	/// <summary>
	/// The equipped weapon and angel with their levels, times the combo ratio.
	/// </summary>
	public int GetAttack()
	{
		GameInformationStorage GIS = GameInformationStorage.GetSharedInstance();
		int weapon = GIS.GetEuipmenetWeapon(_type);
		int angel = GIS.GetAngelIndex();
		int attack = GIS.GetWeaponAtk(_type, weapon) + GIS.GetWeaponBonusAtk(_type, weapon, 0)
			+ GIS.GetAngelAtk(angel) + GIS.GetAngelBonusAtk(angel, 0);
		return attack * _comboAttackRatio / 100;
	}

	public void Move(Vector2 direction)
	{
		if (IsDead()) return;
		_moveDirection = direction;
		if (_actionTimer < 0f && !IsDashing()) _animationName = "run";
	}

	public void Idle()
	{
		_moveDirection = Vector2.zero;
		if (!IsDead() && _actionTimer < 0f && !IsDashing()) _animationName = "idle";
	}

	public void Dash(Vector2 direction)
	{
		if (IsDead()) return;
		_dashDirection = direction;
		_dashTimer = kDashTime;
		_animationName = "dash";
	}

	/// <summary>
	/// Starts a swing (the weapon trail shows) unless one is under way; true if it started.
	/// </summary>
	public bool Attack()
	{
		if (IsDead() || 0f <= _actionTimer) return false;
		StartAction("attack");
		_weaponTrail.TrailEffectOn(true);
		return true;
	}

	/// <summary>
	/// Uses the skill if its cooldown is over, starting the cooldown; true if it was used.
	/// </summary>
	public bool UseSkill(int index, float coolTime)
	{
		if (IsDead() || 0f <= _skillCoolTimer[index]) return false;
		_skillCoolTimer[index] = coolTime;
		StartAction("skill");
		return true;
	}

	/// <summary>
	/// Seconds left of the skill's cooldown; below 0 when it is ready.
	/// </summary>
	public float GetSkillCoolTimer(int index)	{ return _skillCoolTimer[index]; }

	public void Damage(int damage)
	{
		_hp = Mathf.Max(0, _hp - damage);
		if (IsDead())
		{
			_animationName = "die";
			_moveDirection = Vector2.zero;
			_dashTimer = _actionTimer = -1f;
			_weaponTrail.TrailEffectOn(false);
		}
	}

	/// <summary>
	/// Heals up to the full HP; returns the HP gained.
	/// </summary>
	public int Heal(int amount)
	{
		int before = _hp;
		_hp = Mathf.Min(kHPMax, _hp + amount);
		return _hp - before;
	}

	public void Revive()
	{
		_hp = kHPMax;
		_animationName = "idle";
	}

	void StartAction(string animationName)
	{
		_actionTimer = kActionTime;
		_animationName = animationName;
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;
		for (int i = 0; i < _skillCoolTimer.Length; i++)
		{
			if (0f <= _skillCoolTimer[i]) _skillCoolTimer[i] -= deltaTime;
		}
		if (IsDead()) return;

		Vector2 velocity = _moveDirection * kMoveSpeed;
		if (IsDashing())
		{
			velocity = _dashDirection * kDashSpeed;
			_dashTimer -= deltaTime;
		}
		if (0f <= _actionTimer)
		{
			_actionTimer -= deltaTime;
			if (_actionTimer < 0f) _weaponTrail.TrailEffectOn(false);
		}
		if (!IsDashing() && _actionTimer < 0f)
		{
			_animationName = _moveDirection == Vector2.zero ? "idle" : "run";
		}

		Vector3 position = transform.localPosition + (Vector3)(velocity * deltaTime);
		position.x = Mathf.Clamp(position.x, 0f, Constants.stageLength[Mathf.Max(0, GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex())]);
		position.y = Mathf.Clamp(position.y, -200f, 200f);
		transform.localPosition = position;
	}
}
