using UnityEngine;

/// <summary>
/// A floating text over its target (HP gained or lost): it rises above the target for a second,
/// then goes.
/// </summary>
public class Label : MonoBehaviour
{
	const float kLifeTime = 1f;

	Transform _target;
	float _timer;

	public void SetTargetTransform(Transform target)
	{
		_target = target;
		_timer = 0f;
		Follow();
	}

	void Follow()
	{
		if (_target != null)
			transform.position = _target.position + new Vector3(0f, 100f + _timer * 60f, 0f);
	}

	void Update()
	{
		_timer += Time.deltaTime;
		Follow();
		if (kLifeTime <= _timer)
			Destroy(gameObject);
	}
}
