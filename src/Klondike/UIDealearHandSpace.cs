using UnityEngine;

namespace Klondike
{
    public class UIDealearHandSpace : UICardSpace
    {
        protected override Vector3 CalcLocalPosition(UICard uic)
        {
            int index = uiCardList.IndexOf(uic);
            var pos = new Vector3(0, index * 1, -index);
            return pos;
        }
    }
}
