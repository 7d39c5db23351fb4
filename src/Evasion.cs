using UnityEngine;

/// <summary>
/// The "evasion" sprite of a dodged blow: it shows over the hero, rises and fades, then goes.
/// </summary>
public class Evasion : MonoBehaviour
{
	const float kLifeTime = 0.6f;

	UISprite _sprite;
	float _timer;

	public void Initialize()
	{
		_sprite = GetComponent<UISprite>();
		_sprite.alpha = 1f;
		_timer = 0f;
		transform.position = CharacterManager.GetSharedInstance().GetPlayerGameObject().transform.position + new Vector3(0f, 120f, 0f);
		transform.localScale = Vector3.one;
	}

	void Update()
	{
		_timer += Time.deltaTime;
		transform.localPosition += new Vector3(0f, 60f * Time.deltaTime, 0f);
		_sprite.alpha = 1f - _timer / kLifeTime;
		if (kLifeTime <= _timer)
			Destroy(gameObject);
	}
}
