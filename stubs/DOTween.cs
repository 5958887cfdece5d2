// Stand-in for DOTween (DG.Tweening), the tween library, which no registry serves: the tweens that
// src/ starts. Each moves its value over its duration on the host's frames in scaled time, from
// the value it finds on its first frame, and fires OnComplete at its end; never inside the call
// that makes it. A tween whose target is destroyed is dropped, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { OutQuad, InQuad, OutCubic, OutBounce }

	public class Tweener
	{
		internal static List<Tweener> running = new List<Tweener>();
		internal UnityEngine.Object target;
		Func<Vector3> get;
		Action<Vector3> set;
		Vector3 from, to;
		float duration, elapsed;
		bool started;
		Ease ease = Ease.OutQuad;
		TweenCallback on_complete;

		internal Tweener( UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration )
		{
			this.target = target; this.get = get; this.set = set; this.to = to; this.duration = duration;
			running.Add( this );
		}

		public Tweener SetEase( Ease value ) { ease = value; return this; }
		public Tweener OnComplete( TweenCallback action ) { on_complete = action; return this; }

		internal static void Step( float delta )
		{
			foreach ( Tweener tween in running.ToArray() )
			{
				if ( !running.Contains( tween ) )
					continue;
				if ( !tween.target )
				{
					running.Remove( tween );
					continue;
				}
				if ( !tween.started )
					tween.from = tween.get();
				tween.started = true;
				tween.elapsed += delta;
				float k = tween.duration > 0 ? Math.Min( 1, tween.elapsed / tween.duration ) : 1;
				tween.set( tween.from + ( tween.to - tween.from ) * Eval( tween.ease, k ) );
				if ( k < 1 )
					continue;
				running.Remove( tween );
				tween.on_complete?.Invoke();
			}
		}

		static float Eval( Ease ease, float k )
		{
			switch ( ease )
			{
				case Ease.InQuad: return k * k;
				case Ease.OutCubic: return 1 - ( 1 - k ) * ( 1 - k ) * ( 1 - k );
				case Ease.OutBounce:
					float[] starts = { 0, 1.5f, 2.25f, 2.625f }, lifts = { 0, 0.75f, 0.9375f, 0.984375f };
					int bounce = k < 1 / 2.75f ? 0 : k < 2 / 2.75f ? 1 : k < 2.5f / 2.75f ? 2 : 3;
					float d = k - starts[bounce] / 2.75f;
					return 7.5625f * d * d + lifts[bounce];
				default: return k * ( 2 - k );
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale( this Transform target, Vector3 end, float duration )
		{
			return new Tweener( target, () => target.localScale, value => target.localScale = value, end, duration );
		}

		public static Tweener DOLocalMove( this Transform target, Vector3 end, float duration, bool snapping = false )
		{
			// The snapping argument is ignored here; in DOTween, true rounds the tweened values to
			// whole numbers.
			return new Tweener( target, () => target.localPosition, value => target.localPosition = value, end, duration );
		}

		public static Tweener DOMoveY( this Transform target, float end, float duration )
		{
			return new Tweener( target, () => new Vector3( target.position.y, 0, 0 ), value => { Vector3 p = target.position; p.y = value.x; target.position = p; }, new Vector3( end, 0, 0 ), duration );
		}

		public static Tweener DORotate( this Transform target, Vector3 end, float duration )
		{
			return new Tweener( target, () => target.rotation.eulerAngles, value => target.rotation = Quaternion.Euler( value ), end, duration );
		}

		public static Tweener DOFade( this SpriteRenderer target, float end, float duration )
		{
			return new Tweener( target, () => new Vector3( target.color.a, 0, 0 ), value => target.color.a = value.x, new Vector3( end, 0, 0 ), duration );
		}

		public static Tweener DOFade( this CanvasGroup target, float end, float duration )
		{
			return new Tweener( target, () => new Vector3( target.alpha, 0, 0 ), value => target.alpha = value.x, new Vector3( end, 0, 0 ), duration );
		}

		public static Tweener DOFillAmount( this Image target, float end, float duration )
		{
			return new Tweener( target, () => new Vector3( target.fillAmount, 0, 0 ), value => target.fillAmount = value.x, new Vector3( end, 0, 0 ), duration );
		}

		/// <summary>Drops the target's tweens; their OnComplete never fires.</summary>
		public static int DOKill( this Component target, bool complete = false )
		{
			// The complete argument is ignored here; in DOTween, true first jumps each tween to
			// its end and fires its OnComplete.
			return Tweener.running.RemoveAll( tween => tween.target == target );
		}
	}
}
