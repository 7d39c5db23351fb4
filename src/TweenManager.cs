/*
 * Callers queue a Tween through PositionEase, PositionEaseDelay or ScaleEase on the shared
 * instance, and Add first drops any tween of the same kind on that object. Each frame, Update
 * advances each queued tween. It waits out the delay, reads the start value once through GetValue,
 * then writes the eased value through SetValue. On reaching the end it removes the tween and calls
 * its callback. A tween whose target has been destroyed is dropped on the next frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Eases an object's position or scale towards a target over a duration, frame by frame, on a kept
/// GameObject. One position and one scale tween per object: a new one replaces the running one.
/// </summary>
public class TweenManager : MonoBehaviour
{
	public enum EaseType
	{
		Linear,
		EaseInOutQuad,
		EaseOutCubic,
		EaseOutCirc,
		EaseInOutCirc,
		EaseInBack,
		EaseOutBack,
		EaseOutBounce,
		EaseOutElastic,
	}

	public delegate void EndCallback();

	/// <summary>
	/// elapsed counts from the moment of queueing, delay included, and from is unset until
	/// isStarted turns true.
	/// </summary>
	private class Tween
	{
		public GameObject target;
		public bool isScale;
		public bool isLocal;
		public EaseType easeType;
		public Vector3 from;
		public Vector3 to;
		public float delay;
		public float duration;
		public float elapsed;
		public bool isStarted;
		public EndCallback endCallback;
	}

	private static TweenManager _sharedInstance;
	private List<Tween> _tweenList = new List<Tween>();

	public static TweenManager GetSharedInstance()
	{
		// Made on first use on a new GameObject kept across scene loads, so the tween list
		// outlives a scene change.
		if (_sharedInstance == null)
		{
			GameObject go = new GameObject("TweenManager");
			_sharedInstance = go.AddComponent<TweenManager>();
			DontDestroyOnLoad(go);
		}
		return _sharedInstance;
	}

	/// <summary>
	/// Moves the object to the position (local when isLocal) and then calls endCallback.
	/// </summary>
	public void PositionEase(GameObject target, EaseType easeType, Vector3 position, float duration, bool isLocal, EndCallback endCallback = null)
	{
		PositionEaseDelay(target, easeType, position, duration, 0f, isLocal, endCallback);
	}

	public void PositionEaseDelay(GameObject target, EaseType easeType, Vector3 position, float duration, float delay, bool isLocal, EndCallback endCallback = null)
	{
		Add(new Tween { target = target, isLocal = isLocal, easeType = easeType, to = position, duration = duration, delay = delay, endCallback = endCallback });
	}

	/// <summary>
	/// Removes only the position tween; the object stays where the last frame put it and the
	/// callback is not called.
	/// </summary>
	public void PositionEaseStop(GameObject target)
	{
		_tweenList.RemoveAll(t => t.target == target && !t.isScale);
	}

	public void ScaleEase(GameObject target, EaseType easeType, Vector3 scale, float duration, EndCallback endCallback = null)
	{
		// Scale is always eased in local space, and a position tween on the same object keeps
		// running alongside.
		Add(new Tween { target = target, isScale = true, isLocal = true, easeType = easeType, to = scale, duration = duration, endCallback = endCallback });
	}

	private void Add(Tween tween)
	{
		// An earlier tween that is replaced here ends without its callback being called.
		_tweenList.RemoveAll(t => t.target == tween.target && t.isScale == tween.isScale);
		_tweenList.Add(tween);
	}

	void Update()
	{
		// Loops over a copy because finished tweens are removed, and a callback may add or stop
		// tweens, while the loop runs.
		foreach (Tween tween in _tweenList.ToArray())
		{
			if (tween.target == null)
			{
				_tweenList.Remove(tween);
				continue;
			}

			tween.elapsed += Time.deltaTime;
			if (tween.elapsed < tween.delay)
				continue;

			// The start value is taken when the delay is over, so an earlier move is not undone.
			if (!tween.isStarted)
			{
				tween.isStarted = true;
				tween.from = GetValue(tween);
			}

			// A zero or negative duration jumps straight to the target. Example: with delay 0.5,
			// duration 2 and elapsed 1.5, t = (1.5 - 0.5) / 2 = 0.5.
			float t = tween.duration > 0f ? Mathf.Clamp01((tween.elapsed - tween.delay) / tween.duration) : 1f;
			SetValue(tween, tween.from + (tween.to - tween.from) * Ease(tween.easeType, t));

			if (t >= 1f)
			{
				_tweenList.Remove(tween);
				if (tween.endCallback != null)
					tween.endCallback();
			}
		}
	}

	private Vector3 GetValue(Tween tween)
	{
		Transform t = tween.target.transform;
		// isLocal matters only for position; when it is false, the world position is read and
		// written.
		return tween.isScale ? t.localScale : (tween.isLocal ? t.localPosition : t.position);
	}

	private void SetValue(Tween tween, Vector3 value)
	{
		Transform t = tween.target.transform;
		if (tween.isScale)
			t.localScale = value;
		else if (tween.isLocal)
			t.localPosition = value;
		else
			t.position = value;
	}

	/// <summary>
	/// Progress 0..1 along the curve for time 0..1; every curve ends at 1.
	/// </summary>
	private static float Ease(EaseType easeType, float t)
	{
		switch (easeType)
		{
		case EaseType.EaseInOutQuad:
			return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
		case EaseType.EaseOutCubic:
			return 1f - Mathf.Pow(1f - t, 3f);
		case EaseType.EaseOutCirc:
			return Mathf.Sqrt(1f - Mathf.Pow(t - 1f, 2f));
		case EaseType.EaseInOutCirc:
			return t < 0.5f ? (1f - Mathf.Sqrt(1f - Mathf.Pow(2f * t, 2f))) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * t + 2f, 2f)) + 1f) / 2f;
		case EaseType.EaseInBack:
			// Dips below 0 before rising, so the object first moves away from the target;
			// EaseOutBack goes past 1 and comes back.
			return 2.70158f * t * t * t - 1.70158f * t * t;
		case EaseType.EaseOutBack:
			return 1f + 2.70158f * Mathf.Pow(t - 1f, 3f) + 1.70158f * Mathf.Pow(t - 1f, 2f);
		case EaseType.EaseOutBounce:
			// Four parabolic arcs, each reaching 1 at one of its ends, make the bounces.
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		case EaseType.EaseOutElastic:
			// The ends are guarded so that t = 0 and t = 1 are returned unchanged.
			return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
		default:
			// Linear and any unlisted value return t unchanged.
			return t;
		}
	}
}
