using UnityEngine;

/// <summary>
/// A fireball of Andra's skills, shot by FireballManager: it flies on and burns the first live
/// monster it comes within its hit range of (on x), or goes out after two seconds.
/// </summary>
public class Fireball : MonoBehaviour
{
	const float kLifeTime = 2f;

	public bool bActive;
	public float fFireballHitRange;
	/// <summary>
	/// The hero who shot it.
	/// </summary>
	public Transform motherTransform;
	public int nDamage;
	/// <summary>
	/// Its flight in a thirtieth of a second.
	/// </summary>
	public Vector3 speed;

	float _lifeTimer;

	void Update()
	{
		if (!bActive)
		{
			return;
		}

		transform.position += speed * 30f * Time.deltaTime;
		_lifeTimer += Time.deltaTime;
		GameStageDataObject.MonsterData target = CharacterManager.GetSharedInstance().GetNearestMonster(transform.position.x, fFireballHitRange);
		if (target != null)
		{
			bActive = false;
			CharacterManager.GetSharedInstance().HitMonster(target, nDamage);
		}
		if (!bActive || kLifeTime <= _lifeTimer)
		{
			Destroy(gameObject);
		}
	}
}
