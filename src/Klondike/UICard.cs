/*
 * Draws a model Card on the table and handles touch input for it. Initialize builds the back image
 * from the card texture cached by AssetBundleLoader and applies the card's state at once. The
 * front image comes from Resources and is named after the suit prefix and the two-digit rank, or
 * the joker name. A flip turns _body 180 degrees on the y axis, either instantly or through a
 * GoTween. Press, click and drag events go to the owning SUIPlayTableBase.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
	/// <summary>
	/// ユーザが表示/操作する見た目としての”カード
	/// </summary>
	public class UICard : NGUIEventListner
	{

		[SerializeField] UnityEngine.UI.Image frontSprite = null;
		[SerializeField] UnityEngine.UI.Image backSprite = null;
		[SerializeField] UnityEngine.UI.Image aceMark = null;

		/// <summary>
		/// 中心位置
		/// </summary>
		[SerializeField] Transform _anchor = null;

		/// <summary>
		/// 回転する実際のオブジェクト
		/// </summary>
		[SerializeField] Transform _body = null;

		/// <summary>
		/// 元画像のサイズ
		/// </summary>
		Vector2 mOriginalSize;

		/// <summary>
		/// Both durations are multiplied by Constants.animationTimescale where they are used.
		/// </summary>
		readonly float FLIP_DURATION = 0.5f;
		readonly float WAG_DURATION = 0.5f;

		readonly string JOKER_TEXTURE_NAME = "x01";

		/// <summary>
		/// Becomes true only at the end of an animated flip or through the Touchable setter; an
		/// instant flip leaves it as it is.
		/// </summary>
		bool touchable = false;

		/// <summary>
		/// このUIカードを表している、モデルのカード
		/// </summary>
		/// <value>The card.</value>
		public Card Data { get; private set; }

		/// <summary>
		/// 現在点滅しているか
		/// </summary>
		public bool IsFlashing { get; private set; }

		/// <summary>
		/// 現在くっついているテーブル（つかめる可能性があるテーブル）
		/// </summary>
		/// <value>The table.</value>
		public SUIPlayTableBase table { get; set; }

		/// <summary>
		/// タッチ可能かどうか
		/// </summary>
		/// <value><c>true</c> if touchable; otherwise, <c>false</c>.</value>
		public bool Touchable
		{
			get
			{
				return touchable;
			}
			set
			{
				touchable = value;
			}
		}

		public Vector2 Size { get; private set; }

		/// <summary>
		/// カードの色合い
		/// </summary>
		public Color color { set { frontSprite.color = value; backSprite.color = value; } }

		public bool IsBack { get { return State == Card.STATE.BACK; } }

		Card.STATE State { get; set; }

		GoTween tween { get; set; }

		Button button = null;

		/// <summary>
		/// 初期化する
		/// </summary>
		/// <param name="card">Card.</param>
		public void Initialize(Card card)
		{
			Data = card;

			button = this.gameObject.GetComponent<Button>();

			// The back texture always comes from the cached bundle card.

			var cardTex = AssetBundleLoader.SharedInstance.CachedCard;
			backSprite.sprite = Sprite.Create(cardTex, new Rect(0,0,cardTex.width, cardTex.height), Vector2.zero);

			// This is the back texture's pixel size, and Resize and ResizeByWidth always scale
			// from it.
			mOriginalSize = new Vector2(backSprite.sprite.rect.width, backSprite.sprite.rect.height);
			Size = mOriginalSize;
			frontSprite.enabled = false;

			// ForceFlip is used because Flip would return early whenever Data.State equals State's
			// default value.
			ForceFlip(Data.State, 0f);
		}

		/// <summary>
		/// 表示サイズを変更する
		/// </summary>
		/// <param name="rate">Rate.</param>
		public void Resize(float rate)
		{
			float width = mOriginalSize.x * rate;
			float height = mOriginalSize.y * rate;
			SetSize(width, height);
		}

		public void ResizeByWidth(float width)
		{
			// With a 200x300 original, the ratio is 1.5, so a width of 100 gives a height of 150.
			float heightX = mOriginalSize.y / mOriginalSize.x;
			float height = width * heightX;
			SetSize(width, height);
		}

		void SetSize(float width, float height)
		{
			// The sprites get the exact float size while Size keeps floored values, so 100.7 x
			// 150.9 is stored as 100 x 150.
			int iw = Mathf.FloorToInt(width);
			int ih = Mathf.FloorToInt(height);

			frontSprite.rectTransform.sizeDelta = new Vector2(width, height);
			backSprite.rectTransform.sizeDelta = new Vector2(width, height);
			Size = new Vector2(iw, ih);
		}

		/// <summary>
		/// スプライトを更新
		/// </summary>
		void RefreshCardImage()
		{
			string texName = MakeSpriteName(Data);
			frontSprite.sprite = Resources.Load<Sprite>("playcard/" + texName);
		}

		public void Refresh()
		{
			RefreshCardImage();
			Flip(Data.State);
		}

		public void Flip(Card.STATE state)
		{
			if (state == State)
				return;

			ForceFlip(state, 0f);
		}

		/// <summary>
		/// Forces the flip.
		/// </summary>
		/// <param name="state">State.</param>
		/// <param name="duration">Animation duration; 0 flips immediately.</param>
		void ForceFlip(Card.STATE state, float duration)
		{
			// Face down ends at -180 degrees on the y axis, and face up ends at 0.
			Vector3 from = state == Card.STATE.BACK ? Vector3.zero : new Vector3(0,-180,0);
			Vector3 to = state == Card.STATE.BACK ? new Vector3(0,-180,0) : Vector3.zero;

			State = state;

			// アニメーション中はどちらも見えるようにしておく
			ShowBothFace();

			// 設定されているのがあれば、まとめて破棄しちゃう
			// NOTE:カードひっくり返すアニメと、ゲーム開始/終了アニメが競合するとどうにもできないので
			_body.DestoryTweenHasProperty<RotationTweenProperty>();

			if (duration == 0f)
			{
				_body.localEulerAngles = to;
				// An instant flip shows the state's face at once.
				frontSprite.enabled = State != Card.STATE.BACK;
				frontSprite.gameObject.SetActive(State != Card.STATE.BACK);
				backSprite.gameObject.SetActive(State == Card.STATE.BACK);
			}
			else
			{
				var tweenConfig = new GoTweenConfig().localRotation(to, false);
				// OnFlipComplete fixes the final faces. WaitFlipHalf swaps the front face halfway
				// through, for example at 0.25 s of a 0.5 s flip, while both faces are still
				// active.
				tweenConfig.Play(_body, duration, OnFlipComplete);

                // gotweenにコールバックパラメータを喰わせられないので、ワンクッションはさんで適当に待つ
				StartCoroutine(WaitFlipHalf(duration / 2f));
			}
		}

		IEnumerator WaitFlipHalf(float duration)
		{
			yield return new WaitForSeconds(duration);
			frontSprite.enabled = State != Card.STATE.BACK;
			frontSprite.gameObject.SetActive (State != Card.STATE.BACK);
		}

		void ShowBothFace()
		{
			frontSprite.gameObject.SetActive(true);
			backSprite.gameObject.SetActive(true);
		}

		/// <summary>
		/// フリップの終了時
		/// </summary>
		void OnFlipComplete()
		{
			touchable = true; 
			frontSprite.gameObject.SetActive(State != Card.STATE.BACK);
			backSprite.gameObject.SetActive(State == Card.STATE.BACK);
		}

		public void PlayRefresh()
		{
			RefreshCardImage();
			PlayFlip(Data.State);
		}

		public void PlayFlip(Card.STATE state)
		{
			if (state == State)
				return;

			ForceFlip(state, FLIP_DURATION * Constants.animationTimescale);
			State = state;
		}

		/// <summary>
		/// テクスチャ名からスプライト名を生成する
		/// </summary>
		/// <returns>The sprite name.</returns>
		string MakeSpriteName(Card card)
		{
			if (card.IsJoker)
				return JOKER_TEXTURE_NAME;			

			return string.Format("{0}{1}", 
				UIConsts.CARD_TEX_PREFIX_TABLE[card.Suit],
				card.Rank.ToString().PadLeft(2, '0'));
		}

		#region 細かいアニメーション
		public void PlayShake()
		{
			SUIAnimationManager.SharedInstance.Wag(_anchor, WAG_DURATION * Constants.animationTimescale);			
		}

		public void Flash()
		{
			Color to = Color.red;
			var tweenConfig = new GoTweenConfig().colorProp("color", to, false);
			tweenConfig.setEaseType(GoEaseType.CubicInOut);
			// An iteration count of -1 makes the tween ping-pong between the current color and red
			// without end, until StopFlash destroys it.
			tweenConfig.setIterations(-1, GoLoopType.PingPong);
			tween = tweenConfig.Play(frontSprite, 1f, null);
			IsFlashing = true;
		}

		public void StopFlash()
		{
			// The color goes back to white only if a tween was running; IsFlashing is cleared
			// either way.
			if (tween != null)
			{
				tween.destroy();
				tween = null;
				frontSprite.color = Color.white;
			}
			IsFlashing = false;
		}
		#endregion

		#region エース
		public void ShowAceMark()
		{
			// The ace mark shows only while the model card is face down.
			aceMark.gameObject.SetActive(Data.State == Card.STATE.BACK);
		}
		#endregion

		#region イベント
		/// <summary>
		/// 押しっぱ
		/// </summary>
		/// <param name="isDown">If set to <c>true</c> pressed.</param>
		public override void OnPress(bool isDown)
		{
			// Press and click reach the table even when the Button is not interactable; only the
			// drag events check it.
			table.PressUICard(this, isDown);
		}

		/// <summary>
		/// クリック
		/// </summary>
		public override void OnClick()
		{
			table.TapUICard(this);
		}

		/// <summary>
		/// ドラッグを始めていいかどうか
		/// </summary>
		/// <returns></returns>
		public override bool OnTryDragStart()
		{
			// ボタンが非活性なら処理をしないというルール
			if (!button.interactable)
				return false;
			
			return table.DragStartUICard(this);
		}

		public override void OnDrag()
		{
			// ボタンが非活性なら処理をしないというルール
			if (!button.interactable)
				return;
			
			table.DragUICard(this);
		}

		public override void OnDragFinish()
		{
			// ボタンが非活性なら処理をしないというルール
			if (!button.interactable)
				return;
			
			table.DropUICard(this);
		}
		#endregion
	}
}
