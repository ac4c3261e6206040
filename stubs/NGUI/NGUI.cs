// Stand-in for the NGUI interface kit: widgets, buttons, tweens, event delegates and the pointer
// (UICamera) that delivers clicks, hovers and drags to a named object the player can see. Labels,
// textures, sliders and grids print what they show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	string shown;
	public string text { get { return shown; } set { shown = value; Debug.Log("[" + name + "] " + value); } }
}

public class UISprite : UIWidget
{
	public float fillAmount = 1f;
	public string spriteName;
}

/// <summary>Prints its texture's name when it changes.</summary>
public class UITexture : UIWidget
{
	Texture shown;
	public Texture mainTexture
	{
		get { return shown; }
		set { if (value != shown) Debug.Log("[" + name + "] " + (value == null ? "" : value.name)); shown = value; }
	}
}

/// <summary>Prints its value when it crosses a tenth.</summary>
public class UISlider : MonoBehaviour
{
	float shown;
	public float value
	{
		get { return shown; }
		set { if (Mathf.FloorToInt(value * 10f) != Mathf.FloorToInt(shown * 10f)) Debug.Log("[" + name + "] " + value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)); shown = value; }
	}
}

public class UIToggle : MonoBehaviour
{
	public bool value;
	public void Set(bool state) { value = state; }
}

public class UIGrid : MonoBehaviour
{
	/// <summary>Prints the children's names in their order.</summary>
	public void Reposition()
	{
		Debug.Log("[" + name + "] " + string.Join(", ", transform.Cast<Transform>().Select(t => t.name)));
	}
}

/// <summary>Enabled is its collider's state, so a disabled button takes no click.</summary>
public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled
	{
		get { var c = GetComponent<Collider>(); return c != null && c.enabled; }
		set { var c = GetComponent<Collider>(); if (c != null) c.enabled = value; }
	}

	void OnClick() { EventDelegate.Execute(onClick); }
}

/// <summary>A target and the name of its method, private ones included.</summary>
[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
	EventDelegate() { }

	public void Execute()
	{
		if (target != null && !Engine.Call(target, methodName)) Debug.LogError("No method " + methodName + " on " + target.GetType().Name);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var d in list.ToArray()) d.Execute();
	}
}

/// <summary>
/// Moves its factor from 0 to 1 (forward) or 1 to 0 (reverse) over duration after delay, in real
/// time, calling OnUpdate each frame and onFinished at the end. Starts stopped.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public float tweenFactor;
	int direction = 1;
	float delayLeft;

	protected UITweener() { enabled = false; }

	public void PlayForward() { Play(1); }
	public void PlayReverse() { Play(-1); }
	void Play(int dir) { direction = dir; delayLeft = delay; enabled = true; }

	public void ResetToBeginning()
	{
		tweenFactor = direction > 0 ? 0f : 1f;
		Sample(tweenFactor, false);
	}

	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	protected abstract void OnUpdate(float factor, bool isFinished);

	void Update()
	{
		float dt = RealTime.deltaTime;
		if (delayLeft > 0f) { delayLeft -= dt; return; }
		tweenFactor = Mathf.Clamp01(tweenFactor + direction * (duration > 0f ? dt / duration : 1f));
		bool done = direction > 0 ? tweenFactor >= 1f : tweenFactor <= 0f;
		Sample(tweenFactor, done);
		if (done)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.duration = duration;
		comp.tweenFactor = 0f;
		comp.Play(1);
		return comp;
	}
}

/// <summary>Its value is the alpha of the widget on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	float ownValue = 1f;

	public float value
	{
		get { var w = GetComponent<UIWidget>(); return w != null ? w.alpha : ownValue; }
		set { var w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; ownValue = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class MouseOrTouch
{
	public bool isOverUI;
}

/// <summary>
/// The pointer. Touches come from swipes over the 3D scene, so none is over the UI. A click, hover
/// or drag reaches a named object the player can see, the first such when several share the name.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>The screen in pixels; positions are around its centre.</summary>
	static readonly Vector2 screenSize = new Vector2(1280f, 720f);

	public static MouseOrTouch GetTouch(int id, bool createIfMissing = false) { return new MouseOrTouch(); }

	/// <summary>
	/// Active, collider enabled, on the screen, and no widget or alpha tween on it or a parent at
	/// alpha 0.001 or less (an alpha tween on a widget-less object is its panel's).
	/// </summary>
	static bool Reachable(Collider col)
	{
		Vector3 p = col.transform.position;
		if (!col.enabled || Mathf.Abs(p.x) > screenSize.x / 2f || Mathf.Abs(p.y) > screenSize.y / 2f) return false;
		for (Transform t = col.transform; t != null; t = t.parent)
		{
			UIWidget widget = t.GetComponent<UIWidget>();
			TweenAlpha fade = t.GetComponent<TweenAlpha>();
			if (widget != null && widget.alpha <= 0.001f || fade != null && fade.value <= 0.001f) return false;
		}
		return true;
	}

	static IEnumerable<Collider> Reachable() { return Engine.Live<Collider>().Where(Reachable); }

	static bool Deliver(string objectName, string message, object arg)
	{
		Collider col = Reachable().FirstOrDefault(c => c.name == objectName);
		if (col == null) return false;
		col.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static bool Click(string objectName) { return Deliver(objectName, "OnClick", null); }
	public static bool Hover(string objectName, bool isOver) { return Deliver(objectName, "OnHover", isOver); }
	public static bool DragOver(string objectName) { return Deliver(objectName, "OnDragOver", null); }

	/// <summary>The names a click can reach.</summary>
	public static List<string> Clickable()
	{
		return Reachable().Select(c => c.name).Distinct().ToList();
	}
}

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public static class NGUITools
{
	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}
}
