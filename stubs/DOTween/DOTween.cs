// Stands in for the DOTween animation engine: a small tween clock driven by frame time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>
	/// A timed animation. It starts playing on the update after its creation; inside a sequence
	/// the sequence moves it instead.
	/// </summary>
	public abstract class Tween
	{
		internal float m_Elapsed;
		internal bool m_Killed;

		internal abstract float Duration { get; }

		/// <summary>Moves the playhead to aTime (local seconds), running what it passes.</summary>
		internal abstract void Goto(float aTime);
	}

	/// <summary>Drives one value from its start to its end with an OutQuad ease.</summary>
	public class Tweener : Tween
	{
		private readonly float m_Duration;
		private readonly Action m_OnStart;
		private readonly DOSetter<float> m_SetProgress;
		private bool m_Started;

		/// <summary>aOnStart reads the start value; aSetProgress gets 0..1, exactly 1 at the end.</summary>
		internal Tweener(float aDuration, Action aOnStart, DOSetter<float> aSetProgress)
		{
			m_Duration = aDuration;
			m_OnStart = aOnStart;
			m_SetProgress = aSetProgress;
		}

		internal override float Duration
		{
			get { return m_Duration; }
		}

		internal override void Goto(float aTime)
		{
			if (!m_Started)
			{
				m_Started = true;
				if (m_OnStart != null)
				{
					m_OnStart();
				}
			}
			float t = m_Duration <= 0 || aTime >= m_Duration ? 1f : Math.Max(aTime, 0f) / m_Duration;
			m_SetProgress(t * (2f - t));
		}
	}

	/// <summary>A timeline of tweens, intervals and callbacks.</summary>
	public sealed class Sequence : Tween
	{
		private class Entry
		{
			public float Start;
			public Tween Tween;
			public TweenCallback Callback;
		}

		private readonly List<Entry> m_Entries = new List<Entry>();
		private float m_Duration;
		private float m_LastStart;
		private float m_Played = -1f;

		internal override float Duration
		{
			get { return m_Duration; }
		}

		internal void Add(float aStart, Tween aTween, TweenCallback aCallback)
		{
			if (aTween != null)
			{
				DOTween.s_Active.Remove(aTween);
				m_Duration = Math.Max(m_Duration, aStart + aTween.Duration);
			}
			m_Entries.Add(new Entry { Start = aStart, Tween = aTween, Callback = aCallback });
			m_LastStart = aStart;
		}

		internal float End
		{
			get { return m_Duration; }
			set { m_Duration = value; }
		}

		internal float LastStart
		{
			get { return m_LastStart; }
		}

		internal override void Goto(float aTime)
		{
			float lFrom = m_Played;
			m_Played = aTime;
			// Entries that a callback appends run in this same pass when the playhead is past them.
			for (int i = 0; i < m_Entries.Count && !m_Killed; i++)
			{
				Entry lEntry = m_Entries[i];
				if (lEntry.Tween != null)
				{
					float lEnd = lEntry.Start + lEntry.Tween.Duration;
					if (aTime >= lEntry.Start && lFrom < lEnd)
					{
						lEntry.Tween.Goto(Math.Min(aTime, lEnd) - lEntry.Start);
					}
				}
				else if (lEntry.Callback != null && lFrom < lEntry.Start && lEntry.Start <= aTime)
				{
					lEntry.Callback();
				}
			}
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> s_Active = new List<Tween>();

		static DOTween()
		{
			UnityEngine.StandIn.Engine.FrameTick += Update;
			UnityEngine.StandIn.Engine.Resetting += s_Active.Clear;
		}

		public static Sequence Sequence()
		{
			return Register(new Sequence());
		}

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return Register(new Tweener(duration, null, p => setter(ShortcutExtensions.Lerp(startValue, endValue, p))));
		}

		/// <summary>Kills the given tween (the callers pass the tween itself).</summary>
		public static void Kill(object targetOrId)
		{
			(targetOrId as Tween).Kill();
		}

		/// <summary>
		/// Advances every playing tween by aDeltaTime seconds; runs once per frame with the
		/// scaled frame time. A tween that throws (for example on a destroyed object) is logged
		/// and killed, and the others go on.
		/// </summary>
		private static void Update(float aDeltaTime)
		{
			foreach (Tween lTween in s_Active.ToArray())
			{
				if (lTween.m_Killed)
				{
					continue;
				}
				lTween.m_Elapsed += aDeltaTime;
				try
				{
					lTween.Goto(lTween.m_Elapsed);
				}
				catch (Exception e)
				{
					Debug.LogWarning("DOTween: tween stopped by an error: " + e);
					lTween.m_Elapsed = lTween.Duration;
				}
				if (lTween.m_Elapsed >= lTween.Duration)
				{
					lTween.m_Killed = true;
					s_Active.Remove(lTween);
				}
			}
		}

		internal static T Register<T>(T aTween) where T : Tween
		{
			s_Active.Add(aTween);
			return aTween;
		}
	}

	public static class TweenExtensions
	{
		/// <summary>Stops the tween where it is.</summary>
		public static void Kill(this Tween t)
		{
			if (t == null || t.m_Killed)
			{
				return;
			}
			t.m_Killed = true;
			DOTween.s_Active.Remove(t);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Add(s.End, t, null);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			s.Add(s.LastStart, t, null);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.End += interval;
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.Add(s.End, null, callback);
			return s;
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>Moves in a straight line to endValue, lifted by numJumps arcs of jumpPower height.</summary>
		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			Vector3 lFrom = default(Vector3);
			Tweener lMove = new Tweener(duration, () => lFrom = target.localPosition, p =>
			{
				float lArc = (float)Math.Abs(Math.Sin(Math.PI * numJumps * p)) * jumpPower;
				target.localPosition = new Vector3(Lerp(lFrom.x, endValue.x, p), Lerp(lFrom.y, endValue.y, p) + (p >= 1f ? 0f : lArc), Lerp(lFrom.z, endValue.z, p));
			});
			Sequence lSequence = DOTween.Sequence();
			lSequence.Add(0f, lMove, null);
			return lSequence;
		}

		internal static float Lerp(float aFrom, float aTo, float aProgress)
		{
			return aProgress >= 1f ? aTo : aFrom + (aTo - aFrom) * aProgress;
		}

		internal static Color Lerp(Color aFrom, Color aTo, float p)
		{
			return new Color(Lerp(aFrom.r, aTo.r, p), Lerp(aFrom.g, aTo.g, p), Lerp(aFrom.b, aTo.b, p), Lerp(aFrom.a, aTo.a, p));
		}
	}

	public static class DOTweenModuleUI
	{
		/// <summary>For images and texts alike.</summary>
		public static Tweener DOColor(this UnityEngine.UI.Graphic target, Color endValue, float duration)
		{
			Color lFrom = default(Color);
			return DOTween.Register(new Tweener(duration, () => lFrom = target.color, p => target.color = ShortcutExtensions.Lerp(lFrom, endValue, p)));
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			Vector2 lFrom = default(Vector2);
			return DOTween.Register(new Tweener(duration, () => lFrom = target.sizeDelta, p =>
				target.sizeDelta = new Vector2(ShortcutExtensions.Lerp(lFrom.x, endValue.x, p), ShortcutExtensions.Lerp(lFrom.y, endValue.y, p))));
		}

		public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration)
		{
			Vector3 lFrom = default(Vector3);
			return DOTween.Register(new Tweener(duration, () => lFrom = target.anchoredPosition3D, p =>
				target.anchoredPosition3D = new Vector3(ShortcutExtensions.Lerp(lFrom.x, endValue.x, p), ShortcutExtensions.Lerp(lFrom.y, endValue.y, p), ShortcutExtensions.Lerp(lFrom.z, endValue.z, p))));
		}
	}
}
