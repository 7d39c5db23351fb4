// Stand-in for NGUI: UICamera's touch events, UIEventListener and the alpha and position tweens.
using UnityEngine;

/// <summary>
/// Sends touches the way NGUI's UICamera does: a press sends OnPress(true), a release OnPress(false)
/// and then OnClick, a drag OnDrag. Inactive objects and disabled buttons get nothing.
/// </summary>
public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;

	static Camera Current()
	{
		// The camera of the UI that takes the touch, as NGUI's event system sets it.
		if (currentCamera == null)
		{
			UICamera ui = (UICamera)FindObjectOfType(typeof(UICamera));
			currentCamera = ui != null ? ui.GetComponent<Camera>() : Camera.main;
		}
		return currentCamera;
	}

	static bool Receives(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		UIButton button = go.GetExistingComponent<UIButton>();
		if (button != null && !button.isEnabled) return false;
		UIImageButton image = go.GetExistingComponent<UIImageButton>();
		return image == null || image.isEnabled;
	}

	static bool Send(GameObject go, string message, object arg)
	{
		if (!Receives(go)) return false;
		Current();
		go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static bool Press(GameObject go) { return Send(go, "OnPress", true); }
	public static bool Drag(GameObject go, Vector2 delta) { return Send(go, "OnDrag", delta); }

	public static bool Release(GameObject go)
	{
		if (!Send(go, "OnPress", false)) return false;
		Send(go, "OnClick", null);
		return true;
	}

	/// <summary>A tap: press, then release and click.</summary>
	public static bool Click(GameObject go) { return Press(go) && Release(go); }
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetExistingComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>Moves a value over its duration, frame by frame, in real time as NGUI's tweens do by default.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration;
	protected float elapsed;

	protected abstract void Apply(float factor);

	protected void Restart(float seconds)
	{
		duration = seconds;
		elapsed = 0f;
		enabled = true;
		if (seconds <= 0f) { Apply(1f); enabled = false; }
	}

	void Update()
	{
		elapsed += Engine.FrameTime;
		float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
		Apply(t);
		if (t >= 1f) enabled = false;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get
		{
			UIWidget w = gameObject.GetExistingComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = gameObject.GetExistingComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = gameObject.GetExistingComponent<UIWidget>();
			if (w != null) w.alpha = value;
			UIPanel p = gameObject.GetExistingComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void Apply(float factor) { value = from + (to - from) * factor; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetExistingComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		tween.from = tween.value;
		tween.to = alpha;
		tween.Restart(duration);
		return tween;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float factor) { transform.localPosition = from + (to - from) * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = go.GetExistingComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
		tween.from = go.transform.localPosition;
		tween.to = pos;
		tween.Restart(duration);
		return tween;
	}
}
