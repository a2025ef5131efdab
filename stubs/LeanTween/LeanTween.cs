// Stand-in for LeanTween (not LeanTween itself): move tweens that the engine stand-in advances every
// frame, with a completion callback, and cancel by GameObject.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
	internal GameObject target;
	internal Vector3 from;
	internal Vector3 to;
	internal float time;
	internal float passed;
	internal Action onComplete;

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}
}

public static class LeanTween
{
	private static readonly List<LTDescr> tweens = new List<LTDescr>();

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		var tween = new LTDescr { target = gameObject, from = gameObject.transform.position, to = to, time = time };
		tweens.Add(tween);
		return tween;
	}

	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(tween => tween.target == gameObject);
	}

	internal static void Update(float deltaTime)
	{
		foreach (var tween in tweens.ToList().Where(tweens.Contains))
		{
			tween.passed += deltaTime;
			tween.target.transform.position = Vector3.Lerp(tween.from, tween.to, tween.passed / tween.time);
			if (tween.passed >= tween.time)
			{
				tweens.Remove(tween);
				if (tween.onComplete != null)
				{
					tween.onComplete();
				}
			}
		}
	}

	internal static void Reset()
	{
		tweens.Clear();
	}
}
