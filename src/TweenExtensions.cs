using System;
using System.Collections;
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// Starting GoKit tweens from a config, and watching tweens and coroutines as observables.
/// </summary>
public static class TweenExtensions
{
	/// <summary>
	/// Starts the config on the target; onComplete runs once the tween has finished.
	/// </summary>
	public static GoTween Play(this GoTweenConfig config, object target, float duration, Action onComplete = null)
	{
		if (onComplete != null)
		{
			config.setOnCompleteHandler(_ => onComplete());
		}
		return Go.to(target, duration, config);
	}

	public static GoTween Play(this Component target, GoTweenConfig config, float duration, Action onComplete = null)
	{
		return config.Play(target, duration, onComplete);
	}

	/// <summary>
	/// Emits once and completes when the tween that create starts has finished. reset sets the target's
	/// starting state before the tween starts, and again if the subscription ends the tween early.
	/// </summary>
	public static IObservable<Unit> ObserveTween<T>(this T target, Func<T, GoTween> create, Action<T> reset = null)
	{
		return Observable.Create<Unit>(observer =>
		{
			if (reset != null)
			{
				reset(target);
			}
			bool finished = false;
			var tween = create(target);
			tween.setOnCompleteHandler(_ =>
			{
				finished = true;
				observer.OnNext(Unit.Default);
				observer.OnCompleted();
			});
			return Disposable.Create(() =>
			{
				if (finished)
				{
					return;
				}
				tween.destroy();
				if (reset != null)
				{
					reset(target);
				}
			});
		});
	}

	/// <summary>
	/// Stops the tweens of the transform that animate a property of type T.
	/// </summary>
	public static void DestoryTweenHasProperty<T>(this Transform target) where T : AbstractTweenProperty
	{
		foreach (var tween in Go.tweensWithTarget(target).Where(t => t.allTweenProperties().Any(p => p is T)).ToList())
		{
			tween.destroy();
		}
	}
}

namespace UniRxExtensions
{
	public static class CoroutineObservableExtensions
	{
		/// <summary>
		/// Runs the coroutine on subscription; emits once and completes when it ends.
		/// </summary>
		public static IObservable<Unit> ToObservableSafe(this IEnumerator coroutine)
		{
			return Observable.FromCoroutine(() => coroutine);
		}
	}
}
