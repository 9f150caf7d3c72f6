// Stand-in for the DOTween plug-in: tweens of position, scale, rotation and alpha, stepped every
// frame by one hidden behaviour, with delays, eases, loops and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		OutQuad,
		OutBounce
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public enum RotateMode
	{
		Fast,
		FastBeyond360
	}

	public class Tweener
	{
		internal object mTarget;
		internal float mDuration, mDelay, mElapsed;
		internal int mLoops = 1;
		internal LoopType mLoopType;
		internal Ease mEase = Ease.OutQuad;
		internal Func<Action<float>> mBegin;
		internal Action<float> mApply;
		internal Action mOnStart, mOnUpdate, mOnComplete;
		internal bool mKilled;

		public Tweener SetDelay(float delay) { mDelay = delay; return this; }
		public Tweener SetEase(Ease ease) { mEase = ease; return this; }
		public Tweener SetLoops(int loops, LoopType loopType) { mLoops = loops; mLoopType = loopType; return this; }
		public Tweener OnStart(Action action) { mOnStart = action; return this; }
		public Tweener OnUpdate(Action action) { mOnUpdate = action; return this; }
		public Tweener OnComplete(Action action) { mOnComplete = action; return this; }
		public void Kill() { mKilled = true; }
	}

	public static class DOTween
	{
		private static readonly List<Tweener> mTweens = new List<Tweener>();
		private static GameObject mRunner;

		public static int Kill(object targetOrId, bool complete = false)
		{
			int count = 0;
			foreach (Tweener t in mTweens)
			{
				if (!t.mKilled && ReferenceEquals(t.mTarget, targetOrId))
				{
					t.mKilled = true;
					count++;
				}
			}
			return count;
		}

		/// <summary> begin reads the start value when the delay ends and gives the setter for 0..1. </summary>
		internal static Tweener To(object target, float duration, Func<Action<float>> begin)
		{
			if (mRunner == null)
			{
				mRunner = new GameObject("[DOTween]");
				mRunner.AddComponent<TweenRunner>();
			}
			Tweener tween = new Tweener { mTarget = target, mDuration = duration, mBegin = begin };
			mTweens.Add(tween);
			return tween;
		}

		internal static void Step(float dt)
		{
			foreach (Tweener t in mTweens.ToArray())
			{
				if (t.mKilled || (t.mTarget is UnityEngine.Object o && o == null))
				{
					t.mKilled = true;
					continue;
				}
				t.mElapsed += dt;
				if (t.mElapsed < t.mDelay) { continue; }
				if (t.mApply == null)
				{
					t.mApply = t.mBegin();
					if (t.mOnStart != null) { t.mOnStart(); }
				}
				float played = t.mElapsed - t.mDelay;
				int loop = t.mDuration > 0f ? (int)(played / t.mDuration) : int.MaxValue;
				bool done = t.mLoops >= 0 && loop >= t.mLoops;
				float f = done ? 1f : (played - loop * t.mDuration) / t.mDuration;
				if (t.mLoopType == LoopType.Yoyo && (done ? t.mLoops - 1 : loop) % 2 == 1) { f = 1f - f; }
				t.mApply(Eased(t.mEase, f));
				if (t.mOnUpdate != null) { t.mOnUpdate(); }
				if (done)
				{
					t.mKilled = true;
					if (t.mOnComplete != null) { t.mOnComplete(); }
				}
			}
			mTweens.RemoveAll(t => t.mKilled);
		}

		private static float Eased(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.OutBounce:
					if (t < 1f / 2.75f) { return 7.5625f * t * t; }
					if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f;
					return 7.5625f * t * t + 0.984375f;
				default: return 1f - (1f - t) * (1f - t);
			}
		}

		private class TweenRunner : MonoBehaviour
		{
			void Update() { Step(Time.deltaTime); }
		}
	}

	public static class ShortcutExtensions
	{
		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

		public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(Vector3.one * endValue, duration); }

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(target, duration, () =>
			{
				Vector3 start = target.localScale;
				return f => target.localScale = Vector3.LerpUnclamped(start, endValue, f);
			});
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(target, duration, () =>
			{
				Vector3 start = target.position;
				return f => target.position = Vector3.LerpUnclamped(start, endValue, f);
			});
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.To(target, duration, () =>
			{
				float start = target.position.y;
				return f =>
				{
					Vector3 p = target.position;
					p.y = start + (endValue - start) * f;
					target.position = p;
				};
			});
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.To(target, duration, () =>
			{
				Vector3 start = target.eulerAngles;
				return f => target.rotation = Quaternion.Euler(Vector3.LerpUnclamped(start, endValue, f));
			});
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return Fade(target, duration, endValue, () => target.color, c => target.color = c);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Fade(target, duration, endValue, () => target.color, c => target.color = c);
		}

		private static Tweener Fade(object target, float duration, float endValue, Func<Color> get, Action<Color> set)
		{
			return DOTween.To(target, duration, () =>
			{
				float start = get().a;
				return f =>
				{
					Color c = get();
					c.a = start + (endValue - start) * f;
					set(c);
				};
			});
		}
	}
}
