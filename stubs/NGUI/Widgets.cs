// Stand-in for NGUI: widgets, panels, buttons, sliders and anchors, holding their state (text, sprite,
// alpha, enabled) with no rendering.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Does nothing in this stub; NGUI's MakePixelPerfect resizes the widget to its sprite or
	/// texture's pixel size and rounds its position to whole pixels.
	/// </summary>
	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	public string text = "";
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour
{
	float _alpha = 1f;

	/// <summary>Clamped to 0..1, as NGUI does.</summary>
	public float alpha
	{
		get { return _alpha; }
		set { _alpha = Mathf.Clamp01(value); }
	}

	public int depth;
}

public class UIButton : MonoBehaviour
{
	bool _isEnabled = true;
	public string normalSprite = "";
	public string hoverSprite = "";
	public string pressedSprite = "";
	public string disabledSprite = "";

	/// <summary>A disabled button gets no touches, as NGUI turns its collider off.</summary>
	public bool isEnabled
	{
		get { return _isEnabled; }
		set { _isEnabled = value; }
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite = "";
	public string hoverSprite = "";
	public string pressedSprite = "";
	public string disabledSprite = "";
	/// <summary>
	/// A plain field in this stub, so setting it swaps no sprite and turns no collider off, unlike
	/// NGUI's property, which does both.
	/// </summary>
	public bool isEnabled = true;
}

public class UISlider : MonoBehaviour
{
	public static UISlider current;
	float _value = 1f;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>0..1, snapped to numberOfSteps when there are more than one; a change runs onChange.</summary>
	public float value
	{
		get { return _value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == _value) return;
			_value = v;
			UISlider before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
	public Side side = Side.Center;
	public Camera uiCamera;
	public Vector2 relativeOffset = Vector2.zero;
}

public class EventDelegate
{
	public delegate void Callback();
	readonly Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		var d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.callback();
	}
}
