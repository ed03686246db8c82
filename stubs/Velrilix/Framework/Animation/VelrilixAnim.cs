// Replaces the maker's framework: time-based value animations (colour, position, scale) advanced by Update(deltaTime).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Velrilix.Framework.Animation
{
	public class VelrilixAnim
	{
		class Tween
		{
			public UnityEngine.Object target;
			public float delay;
			public float duration;
			public float elapsed;
			public bool started;
			public VelrilixAnimCurveType curve;
			public Action begin;
			public Action<float> apply;
			public Action complete;
		}

		readonly List<Tween> tweens = new List<Tween>();

		// Fades the graphic's colour from its colour when the animation starts to the given one.
		public void ChangeColor(Graphic target, Color to, float duration, Action complete = null, float delay = 0f, VelrilixAnimCurveType curve = VelrilixAnimCurveType.Linear)
		{
			Color from = to;
			Add(target, duration, delay, curve, complete,
				() => from = target.color,
				(t) => target.color = new Color(
					from.r + (to.r - from.r) * t,
					from.g + (to.g - from.g) * t,
					from.b + (to.b - from.b) * t,
					from.a + (to.a - from.a) * t));
		}

		// Moves the object's local position from the given one back to where it is now.
		public void TranslateFrom(GameObject target, Vector3 from, float duration, Action complete = null, float delay = 0f, VelrilixAnimCurveType curve = VelrilixAnimCurveType.Linear)
		{
			Transform transform = target.transform;
			Vector3 to = transform.localPosition;
			transform.localPosition = from;
			Add(target, duration, delay, curve, complete, null,
				(t) => transform.localPosition = new Vector3(
					from.x + (to.x - from.x) * t,
					from.y + (to.y - from.y) * t,
					from.z + (to.z - from.z) * t));
		}

		// Scales the object's local x and y from one size to another.
		public void Scale(GameObject target, Vector2 from, Vector2 to, float duration, Action complete = null, float delay = 0f, VelrilixAnimCurveType curve = VelrilixAnimCurveType.Linear)
		{
			Transform transform = target.transform;
			Add(target, duration, delay, curve, complete, null,
				(t) => transform.localScale = new Vector3(
					from.x + (to.x - from.x) * t,
					from.y + (to.y - from.y) * t,
					transform.localScale.z));
		}

		// Advances every animation; one whose target is destroyed is dropped, a finished one calls its completion.
		public void Update(float deltaTime)
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (tween.target == null)
				{
					tweens.Remove(tween);
					continue;
				}
				float step = deltaTime;
				if (tween.delay > 0f)
				{
					tween.delay -= step;
					if (tween.delay > 0f)
					{
						continue;
					}
					step = -tween.delay;
				}
				if (!tween.started)
				{
					tween.started = true;
					if (tween.begin != null)
					{
						tween.begin();
					}
				}
				tween.elapsed += step;
				float t = tween.duration <= 0f ? 1f : Math.Min(1f, tween.elapsed / tween.duration);
				tween.apply(Ease(tween.curve, t));
				if (t >= 1f)
				{
					tweens.Remove(tween);
					if (tween.complete != null)
					{
						tween.complete();
					}
				}
			}
		}

		void Add(UnityEngine.Object target, float duration, float delay, VelrilixAnimCurveType curve, Action complete, Action begin, Action<float> apply)
		{
			tweens.Add(new Tween
			{
				target = target,
				duration = duration,
				delay = delay,
				curve = curve,
				complete = complete,
				begin = begin,
				apply = apply
			});
		}

		static float Ease(VelrilixAnimCurveType curve, float t)
		{
			switch (curve)
			{
			case VelrilixAnimCurveType.EaseInQuad:
				return t * t;
			case VelrilixAnimCurveType.EaseOutQuad:
				return t * (2f - t);
			default:
				return t;
			}
		}
	}
}
