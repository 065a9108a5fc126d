// Small working replacement for the NGUI interface kit: only the members src/ calls, written from those
// callers, in the global namespace as NGUI's types are.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIWidget : UIRect
{
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
}

public class UIPanel : UIRect
{
}

/// <summary>
/// Advances each frame while enabled; a Once tween samples its end and disables itself.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong
	}

	public float duration = 1f;
	public Style style = Style.Once;
	private float _time;

	public void PlayForward()
	{
		enabled = true;
	}

	public void ResetToBeginning()
	{
		_time = 0f;
		Sample(0f, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(factor, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	private void Update()
	{
		_time += Time.deltaTime;
		var factor = _time / duration;
		if (style == Style.Once && factor >= 1f)
		{
			Sample(1f, true);
			enabled = false;
			return;
		}

		// Loop repeats 0 to 1; PingPong goes 0 to 1 and back.
		factor %= style == Style.PingPong ? 2f : 1f;
		Sample(factor > 1f ? 2f - factor : factor, false);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		GetComponent<UIRect>().alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		var tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		tween.from = go.GetComponent<UIRect>().alpha;
		tween.to = alpha;
		tween.duration = duration;
		tween.style = Style.Once;
		tween.ResetToBeginning();
		tween.PlayForward();
		return tween;
	}
}

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback _callback;

	private EventDelegate(Callback callback)
	{
		_callback = callback;
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		list.Add(new EventDelegate(callback));
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (var item in list.ToArray())
		{
			item._callback();
		}
	}
}

/// <summary>
/// Setting a new value runs onChange with current set to this list.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	private string _value;

	public string value
	{
		get { return _value; }
		set
		{
			if (_value == value)
			{
				return;
			}

			_value = value;
			current = this;
			EventDelegate.Execute(onChange);
		}
	}
}

/// <summary>
/// knownLanguages stays null until the host loads languages.
/// </summary>
public static class Localization
{
	public static string[] knownLanguages;
	public static string language;
}

public static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (var t = go.transform; t != null; t = t.parent)
		{
			var found = t.GetComponent<T>();
			if (found != null)
			{
				return found;
			}
		}

		return null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		return FindInParents<T>(trans.gameObject);
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.layer = parent.layer;
		return go;
	}
}

public class UICamera : MonoBehaviour
{
	public static Camera mainCamera
	{
		get { return Object.FindObjectsOfType<UICamera>().Select(x => x.camera).FirstOrDefault(); }
	}
}
