/*
 * Foundation pile for one suit. Setup stores the suit and sizes the collider and background to the
 * card size plus 4 on each axis. It also loads the suit's background sprite from Resources and
 * picks a dark or bright tint from the current card design. Cards stack in place, each later card
 * one unit lower in z.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
    public class UIFoundationSpace : UICardSpace
    {
        public Card.SUIT Suit { get; private set; }

        [SerializeField]
        private Image mBG;

        private BoxCollider mCollider;

        private readonly Color BG_COLOR_BRIGHT = new Color(1f, 1f, 1f, 0.8f);

        private readonly Color BG_COLOR_DARK = new Color(0f, 0f, 0f, 0.8f);

        public void Setup(Card.SUIT suit)
        {
            Suit = suit;
            Vector2 size = CardSize.Add(4, 4);
            // The explicit cast throws InvalidCastException if the object's collider is not a
            // BoxCollider.
            mCollider = (BoxCollider)GetComponent<Collider>();
            mCollider.size = size;
            mCollider.center = Vector3.zero;
            mBG.sprite = Resources.Load<Sprite>("Table/" + UIConsts.FOUNDATION_BG_TEX_TABLE[suit]);

            // Only this one design name gets the dark tint; every other design is bright.
            if (SaveManager.design.currentCard.Value == "bg_4_normal_trump")
            {
                mBG.color = BG_COLOR_DARK;
            }
            else
            {
                mBG.color = BG_COLOR_BRIGHT;
            }

            mBG.GetComponent<RectTransform>().sizeDelta = size;
        }

        protected override Vector3 CalcLocalPosition(UICard uic)
        {
            int index = uiCardList.IndexOf(uic);
            var pos = new Vector3(0, 0, -index);
            return pos;
        }
    }
}
