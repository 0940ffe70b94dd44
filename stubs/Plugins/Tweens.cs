// Stands in for the tween libraries GoKit (Go, GoTween, GoTweenConfig, GoTweenChain, GoSpline, the Transform
// extensions), HOTween (Holoville.HOTween) and DOTween (DG.Tweening). One runner, hooked to the engine's frame, moves
// the named property or field of each tween's target from its start value to its end value over the duration
// (simulated time, Time.deltaTime), then fires the completion handler. A tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	BackOut,
	BackInOut
}

// The runner of all tweens.
public static class Go
{
	private static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	private static bool hooked;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config, false);
		addTween(tween);
		return tween;
	}

	// Moves the target from the config's values to the ones it has now.
	public static GoTween from(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config, true);
		addTween(tween);
		return tween;
	}

	public static void addTween(AbstractGoTween tween)
	{
		if (!hooked)
		{
			Engine.OnFrame += update;
			hooked = true;
		}
		if (!tweens.Contains(tween))
			tweens.Add(tween);
	}

	public static bool removeTween(AbstractGoTween tween)
	{
		return tweens.Remove(tween);
	}

	private static void update()
	{
		float deltaTime = Time.deltaTime;
		foreach (AbstractGoTween tween in tweens.ToArray())
		{
			if (tweens.Contains(tween) && tween.update(deltaTime))
				tweens.Remove(tween);
		}
	}
}

public abstract class AbstractGoTween
{
	public bool autoRemoveOnComplete = true;
	private Action<AbstractGoTween> onComplete;

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		this.onComplete = onComplete;
	}

	// Advances the tween; true once it has finished (completed, or stopped because its target is gone).
	public abstract bool update(float deltaTime);

	protected void complete()
	{
		if (onComplete != null)
			onComplete(this);
	}
}

public class GoTween : AbstractGoTween
{
	public object target;
	public float duration;
	private readonly GoTweenConfig config;
	private readonly bool isFrom;
	private bool started;
	private float elapsed;

	public GoTween(object target, float duration, GoTweenConfig config, bool isFrom)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		this.isFrom = isFrom;
	}

	public override bool update(float deltaTime)
	{
		if (target == null || (target is UnityEngine.Object unityObject && unityObject == null))
			return true;
		if (!started)
		{
			foreach (GoTweenProperty property in config.properties)
				property.Prepare(target, isFrom);
			started = true;
		}
		elapsed += deltaTime;
		float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
		float eased = GoEase.Apply(config.easeType, t);
		foreach (GoTweenProperty property in config.properties)
			property.Apply(target, eased);
		if (t < 1f)
			return false;
		complete();
		return true;
	}
}

// Runs its tweens one after another.
public class GoTweenChain : AbstractGoTween
{
	private readonly List<AbstractGoTween> items = new List<AbstractGoTween>();
	private int current;

	public GoTweenChain append(AbstractGoTween tween)
	{
		// The chain runs the tween, so it leaves the runner's list.
		Go.removeTween(tween);
		items.Add(tween);
		return this;
	}

	public void play()
	{
		Go.addTween(this);
	}

	public override bool update(float deltaTime)
	{
		while (current < items.Count)
		{
			if (!items[current].update(deltaTime))
				return false;
			current++;
			deltaTime = 0f;
		}
		complete();
		return true;
	}
}

public class GoTweenConfig
{
	public GoEaseType easeType = GoEaseType.Linear;
	public readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();

	public GoTweenConfig scale(float endValue, bool isRelative = false)
	{
		return scale(new Vector3(endValue, endValue, endValue), isRelative);
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty("localScale", endValue, isRelative));
		return this;
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty("localPosition", endValue, isRelative));
		return this;
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}
}

// One named property or field (float, Vector3 or Color) of a tween's target, found by reflection.
public class GoTweenProperty
{
	private readonly string name;
	private readonly object value;
	private readonly bool isRelative;
	private object start;
	private object end;

	public GoTweenProperty(string name, object value, bool isRelative)
	{
		this.name = name;
		this.value = value;
		this.isRelative = isRelative;
	}

	public void Prepare(object target, bool isFrom)
	{
		object current = Get(target);
		object other = isRelative ? Lerp(current, value, 1f, true) : value;
		start = isFrom ? other : current;
		end = isFrom ? current : other;
	}

	public void Apply(object target, float t)
	{
		Set(target, Lerp(start, end, t, false));
	}

	// a + (b - a) * t, or a + b when adding.
	private static object Lerp(object a, object b, float t, bool add)
	{
		if (a is float fa)
		{
			float fb = (float)b;
			return add ? fa + fb : fa + (fb - fa) * t;
		}
		if (a is Vector3 va)
		{
			Vector3 vb = (Vector3)b;
			if (add)
				return new Vector3(va.x + vb.x, va.y + vb.y, va.z + vb.z);
			return new Vector3(va.x + (vb.x - va.x) * t, va.y + (vb.y - va.y) * t, va.z + (vb.z - va.z) * t);
		}
		Color ca = (Color)a;
		Color cb = (Color)b;
		if (add)
			return new Color(ca.r + cb.r, ca.g + cb.g, ca.b + cb.b, ca.a + cb.a);
		return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
	}

	private object Get(object target)
	{
		PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		if (property != null)
			return property.GetValue(target);
		return target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance).GetValue(target);
	}

	private void Set(object target, object newValue)
	{
		PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		if (property != null)
			property.SetValue(target, newValue);
		else
			target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance).SetValue(target, newValue);
	}
}

public static class GoEase
{
	private const float Overshoot = 1.70158f;

	public static float Apply(GoEaseType easeType, float t)
	{
		switch (easeType)
		{
			case GoEaseType.BackOut:
				t -= 1f;
				return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
			case GoEaseType.BackInOut:
				float s = Overshoot * 1.525f;
				t *= 2f;
				if (t < 1f)
					return 0.5f * (t * t * ((s + 1f) * t - s));
				t -= 2f;
				return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
			default:
				return t;
		}
	}
}

// A path through points (kept; src makes one but tweens nothing along it).
public class GoSpline
{
	public readonly List<Vector3> nodes;

	public GoSpline(Vector3[] nodes, bool useStraightLines = false)
	{
		this.nodes = new List<Vector3>(nodes);
	}

	public void closePath()
	{
		nodes.Add(nodes[0]);
	}
}

public static class GoKitTweenExtensions
{
	public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
	}

	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
	}
}

// HOTween and DOTween: src only imports their namespaces (ResourceCard, ResourcePanel, ResourceShop, BonusEffect) and
// makes no tween through them; these declarations make the namespaces exist.
namespace Holoville.HOTween
{
	public static class HOTween
	{
	}
}

namespace Holoville.HOTween.Core
{
	public abstract class ABSTweenComponent
	{
	}
}

namespace DG.Tweening
{
	public static class DOTween
	{
	}
}
