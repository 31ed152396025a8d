/*
 * Lays out one tableau column, with cards hanging downward from the top and each card lower and
 * nearer the camera than the one before. A BoxCollider sized in Setup defines the column's area.
 * RepositionAutoFit keeps the normal gap when the stack fits; otherwise it shrinks the gap so the
 * last card stays inside the collider, then refreshes every card face. Setup must run before the
 * sizing and layout methods, because they read mCollider.
 */
using UnityEngine;

namespace Klondike
{
    public class UITableauSpace : UICardSpace
    {
        public int Index { get; private set; }
        private BoxCollider mCollider;
        private float INITIAL_HEIGHT = 400f;


        public void Setup(int index)
        {
            mCollider = GetComponent<Collider>() as BoxCollider;
            mCollider.enabled = true;
            Index = index;
            // The width is one card; the zero height set here is replaced on the next line.
            SetSize(CardSize.x, 0f);
            SetHeight(INITIAL_HEIGHT);
        }

        public void SetHeight(float height)
        {
            SetSize(mCollider.size.x, height);
        }

        private void SetSize(float width = 0f, float height = 0f)
        {
            mCollider.size = new Vector3(width, height, 1f);
            // With height 400 and card height 100, the center is -150. The box then spans y -350
            // to 50, so its top lines up with the top of the first card.
            mCollider.center = new Vector3(0f, -height/2f + CardSize.y/2f, 0f); // 何故かカードの中心になるように補正しているので注意
        }

        protected override Vector3 CalcLocalPosition(UICard uic)
        {
            var space = CardSize.y * UIConsts.CardSpace.PILE_FRONT_MARGIN.y;
            var index = uiCardList.IndexOf(uic);
            // Example: a card height of 100 gives a gap of 35, so index 3 goes to (0, -105, -3).
            return new Vector3(0, -space * index, -index);
        }

        public override void Commit()
        {
            RepositionAutoFit(true);
        }

        // カード配置回り
        public void RepositionAutoFit(bool animate)
        {
            var space = CardSize.y * UIConsts.CardSpace.PILE_FRONT_MARGIN.y;
            float length = uiCardList.Count * space;
            // Example with height 400 and card height 100: 300 is free. Twelve cards need 420, so
            // the flowed gap becomes 300 / 11, about 27.3.
            if (length > mCollider.size.y - CardSize.y)
            {
                RepositionFlowed(animate);
            }
            else
            {
                Reposition(animate);
            }
            RefreshCardFace();
        }
        public void RefreshCardFace()
        {
            foreach (var e in uiCardList)
            {
                e.PlayRefresh();
            }
        }
        private void Reposition(bool animate)
        {
            var space = CardSize.y * UIConsts.CardSpace.PILE_FRONT_MARGIN.y;
            if (animate) _Reposition(space);
            else _RepositionImmediate(space);
        }
        private void RepositionFlowed(bool animate)
        {
            // With zero or one card there is nothing to spread, which also avoids dividing by
            // zero.
            if (uiCardList.Count <= 1) return;
            var space = (mCollider.size.y - CardSize.y) / (uiCardList.Count - 1);
            if (animate) _Reposition(space);
            else _RepositionImmediate(space);
        }
        private void _RepositionImmediate(float margin)
        {
            foreach (var e in uiCardList.Indexed())
            {
                var uic = e.val;
                uic.transform.localPosition = new Vector3(0, -margin * e.i, -e.i);
                EnsureDepthAndTouchable(uic);
            }
        }
        private void _Reposition(float margin)
        {
            foreach (var e in uiCardList.Indexed())
            {
                var uic = e.val;
                // uic is copied on each iteration, so each callback touches its own card. Both
                // callbacks given to LocalMove make the card touchable again.
                LocalMove(e.val, new Vector3(0, -margin * e.i, -e.i), () => EnsureDepthAndTouchable(uic), () => EnsureDepthAndTouchable(uic));
            }
        }

        private void EnsureDepthAndTouchable(UICard uic)
        {
            uic.Touchable = true;
        }
    }
}
