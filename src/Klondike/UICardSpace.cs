using System;
using System.Collections.Generic;
using UnityEngine;

namespace Klondike
{
	/// <summary>
	/// View of one card space: it holds the card views of its model space in order and lays them out at
	/// the positions each kind of space calculates.
	/// </summary>
	public abstract class UICardSpace : MonoBehaviour
	{
		readonly float MOVE_DURATION = 0.3f;

		/// <summary>
		/// The running move of each card view, so that a new move replaces the old one.
		/// </summary>
		static readonly Dictionary<UICard, KeyValuePair<GoTween, Action>> moves = new Dictionary<UICard, KeyValuePair<GoTween, Action>>();

		public List<UICard> uiCardList = new List<UICard>();

		SUIPlayTableBase table;

		public int Depth { get; set; }

		public Vector2 CardSize
		{
			get { return table.CardSize; }
		}

		public void Initialize(SUIPlayTableBase table)
		{
			this.table = table;
		}

		protected abstract Vector3 CalcLocalPosition(UICard uic);

		protected virtual void willRemove(UICard uic) { }

		protected virtual void didRemove(UICard uic) { }

		protected virtual void didSet(UICard uic) { }

		public int GetCardIndex(UICard uic)
		{
			return uiCardList.IndexOf(uic);
		}

		/// <summary>
		/// Puts the card view last in this space, keeping where it is on screen until the space commits.
		/// </summary>
		public void Set(UICard uic)
		{
			if (!uiCardList.Contains(uic))
			{
				uiCardList.Add(uic);
			}
			uic.transform.SetParent(transform);
			didSet(uic);
		}

		public void Remove(UICard uic)
		{
			willRemove(uic);
			uiCardList.Remove(uic);
			didRemove(uic);
		}

		/// <summary>
		/// Sets the card view and moves it to its place; onDone runs when that move ends or is replaced.
		/// </summary>
		public void AnimateSet(UICard uic, Action onDone)
		{
			Set(uic);
			LocalMove(uic, CalcLocalPosition(uic), onDone, onDone);
		}

		/// <summary>
		/// Moves every card view to its place.
		/// </summary>
		public virtual void Commit()
		{
			foreach (var uic in uiCardList.ToArray())
			{
				LocalMove(uic, CalcLocalPosition(uic));
			}
		}

		/// <summary>
		/// Tweens the card view to a local position. A move still running on the card is stopped first and
		/// its onReplaced runs; onComplete runs when this move ends.
		/// </summary>
		protected void LocalMove(UICard uic, Vector3 localPosition, Action onComplete = null, Action onReplaced = null)
		{
			KeyValuePair<GoTween, Action> running;
			if (moves.TryGetValue(uic, out running))
			{
				moves.Remove(uic);
				running.Key.destroy();
				if (running.Value != null)
				{
					running.Value();
				}
			}

			GoTween tween = null;
			tween = new GoTweenConfig()
				.localPosition(localPosition)
				.setEaseType(UIConsts.defaultEase)
				.Play(uic.transform, MOVE_DURATION * Constants.animationTimescale, () =>
				{
					KeyValuePair<GoTween, Action> current;
					if (moves.TryGetValue(uic, out current) && current.Key == tween)
					{
						moves.Remove(uic);
					}
					if (onComplete != null)
					{
						onComplete();
					}
				});
			moves[uic] = new KeyValuePair<GoTween, Action>(tween, onReplaced);
		}
	}
}
