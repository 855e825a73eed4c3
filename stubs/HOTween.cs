// Small replacement for HOTween: Vector3 properties tweened linearly as the frames pass, with an
// OnComplete callback, and sequences that play their tweens one after another.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Holoville.HOTween {
	public enum EaseType { Linear }
	public enum LoopType { Yoyo }

	public class TweenEvent {
		public object[] parms;
	}

	public class TweenParms {
		internal List<(string name, Vector3 value, bool relative)> props = new List<(string, Vector3, bool)>();
		internal System.Action<TweenEvent> onComplete;
		internal object[] parms;
		public TweenParms Prop(string name, Vector3 value, bool isRelative = false) { props.Add((name, value, isRelative)); return this; }
		/// <summary>
		/// The ease is ignored, so every tween moves linearly, whereas HOTween applies the chosen
		/// ease.
		/// </summary>
		public TweenParms Ease(EaseType ease) { return this; }
		public TweenParms OnComplete(System.Action<TweenEvent> callback, params object[] parms) { onComplete = callback; this.parms = parms; return this; }
	}

	public class Tweener {
		internal object target;
		internal float duration, time;
		internal TweenParms p;
		internal Tweener next;
		Vector3[] from;
		// Returns true at the end.
		internal bool step(float dt) {
			if (from == null) from = p.props.Select(x => (Vector3)target.GetType().GetProperty(x.name).GetValue(target)).ToArray();
			time += dt;
			float f = System.Math.Min(1, time / duration);
			for (int i = 0; i < from.Length; i++) {
				var x = p.props[i];
				target.GetType().GetProperty(x.name).SetValue(target, from[i] + (x.relative ? x.value : x.value - from[i]) * f);
			}
			return f >= 1;
		}
	}

	public class SequenceParms {
		// One loop is all the game asks for.
		public SequenceParms Loops(int loops, LoopType type) { return this; }
	}

	public class Sequence {
		Tweener first, last;
		/// <summary>
		/// The parms, with any loop setting, are ignored, so a sequence plays once; HOTween would
		/// repeat it as set.
		/// </summary>
		public Sequence(SequenceParms parms) {}
		public void Append(Tweener t) {
			HOTween.tweens.Remove(t);
			if (last == null) first = t; else last.next = t;
			last = t;
		}
		public void Play() { HOTween.tweens.Add(first); }
	}

	public static class HOTween {
		internal static List<Tweener> tweens = new List<Tweener>();
		public static Tweener To(object target, float duration, TweenParms parms) {
			Tweener t = new Tweener { target = target, duration = duration, p = parms };
			tweens.Add(t);
			return t;
		}
		internal static void step(float dt) {
			foreach (Tweener t in tweens.ToList()) {
				// A tween whose target was destroyed stops.
				if (t.target is Object && !(Object)t.target) { tweens.Remove(t); continue; }
				if (!t.step(dt)) continue;
				tweens.Remove(t);
				if (t.next != null) tweens.Add(t.next);
				if (t.p.onComplete != null) t.p.onComplete(new TweenEvent { parms = t.p.parms });
			}
		}
	}
}
