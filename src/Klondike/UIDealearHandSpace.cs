/*
 * Places each card at its list index: one unit higher in y and one unit lower in z per position.
 */
using UnityEngine;

namespace Klondike
{
    public class UIDealearHandSpace : UICardSpace
    {
        protected override Vector3 CalcLocalPosition(UICard uic)
        {
            int index = uiCardList.IndexOf(uic);
            return new Vector3(0, index, -index);
        }
    }
}
