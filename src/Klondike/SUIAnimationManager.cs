/*
 * Plays short shake animations on a Transform with the Go tween library. Wag swings local z
 * rotation to -30, +30 and back to 0 degrees, and PositionWag moves local x between +10 and -10
 * before settling at 0. Each builds a chain of equal-length tweens and starts it through Play. The
 * last chain and target are shared by both methods, so a repeat call on the same target is ignored
 * until that chain finishes.
 */
using UnityEngine;

namespace Klondike
{
	public class SUIAnimationManager : CachedSingletonMonoBehaviour<SUIAnimationManager>
	{
		GoTweenChain goToTween;
		Transform lastTarget;

		/// <summary>
		/// Stays true until the first animation starts, so the guard never reads lastTarget or
		/// goToTween before they are set.
		/// </summary>
		bool firstTime = true;

		/// <summary>
		/// Chains are started with play(); any other tween is passed to Go.addTween.
		/// </summary>
		void Play(AbstractGoTween tween)
		{
			if (tween is GoTweenChain)
				tween.play();
			else
				Go.addTween(tween);
		}

		public void Wag(Transform target, float duration)
		{
			if (!firstTime && lastTarget.GetInstanceID() == target.GetInstanceID() && goToTween.totalElapsedTime < goToTween.totalDuration)
				return;

			firstTime = false;

			// Stops any tween already running on the target, so the new chain does not fight an
			// older one.
			Go.killAllTweensWithTarget(target);

			lastTarget = target;

			// Three equal swings fill the duration, so a 0.9 s wag gives 0.3 s per swing.
			float sectionDuration = duration / 3.0f;

			target.localPosition = Vector3.zero;

			var swing1 = new GoTween(target, sectionDuration,
				new GoTweenConfig().localRotation(new Vector3(0, 0, -30f)).setEaseType(GoEaseType.SineOut));

			var swing2 = new GoTween(target, sectionDuration,
				new GoTweenConfig().localRotation(new Vector3(0, 0, 30f)).setEaseType(GoEaseType.SineInOut));

			var swing3 = new GoTween(target, sectionDuration,
				new GoTweenConfig().localRotation(new Vector3(0, 0, 0f)).setEaseType(GoEaseType.SineIn));

			var chain = new GoTweenChain();

			chain.append(swing1).append(swing2).append(swing3);

			goToTween = chain;

			Play(goToTween);
		}

		public void PositionWag(Transform target, float duration)
		{
			if (!firstTime && lastTarget.GetInstanceID() == target.GetInstanceID() && goToTween.totalElapsedTime < goToTween.totalDuration)
				return;

			firstTime = false;

			Go.killAllTweensWithTarget(target);

			lastTarget = target;

			// Five equal steps, so a 1 s call gives 0.2 s per step.
			float sectionDuration = duration / 5.0f;

			target.localPosition = Vector3.zero;

			var swing1 = new GoTween(target, sectionDuration,
				new GoTweenConfig().localPosition(new Vector3(10f, 0, 0)).setEaseType(GoEaseType.BounceIn));

			var swing2 = new GoTween(target, sectionDuration,
				new GoTweenConfig().localPosition(new Vector3(-10f, 0, 0)).setEaseType(GoEaseType.BounceInOut));

			var swing3 = new GoTween(target, sectionDuration,
				new GoTweenConfig().localPosition(new Vector3(10f, 0, 0)).setEaseType(GoEaseType.BounceIn));

			var swing4 = new GoTween(target, sectionDuration,
				new GoTweenConfig().localPosition(new Vector3(-10f, 0, 0)).setEaseType(GoEaseType.BounceInOut));

			var swing5 = new GoTween(target, sectionDuration,
				new GoTweenConfig().localPosition(new Vector3(0f, 0, 0)).setEaseType(GoEaseType.BounceOut));

			var chain = new GoTweenChain();

			chain.append(swing1).append(swing2).append(swing3).append(swing4).append(swing5);

			goToTween = chain;
			

			Play(goToTween);
		}	
	}
}
