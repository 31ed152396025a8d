/*
 * Works the same way as the LotteryAreaController lookup, but returns the ItemLotteryArea prize of
 * the hit collider's grandparent, or None when nothing lies under the indicator.
 */
using UnityEngine;

public class IndicatorItemChecker : MonoBehaviour
{
    /// <summary>
    /// 針の下のあたり判定を持つオブジェクトを取得し、ItemLotteryAreaを使用して当たったアイテムを判定する
    /// </summary>
    public ItemLotteryArea.PrizeType CheckPrize()
    {
        var hit = Physics2D.Raycast(gameObject.transform.position, Vector2.zero, Mathf.Infinity);
        if (hit.collider)
        {
            // The collider sits two levels below the area component.
            var parent = hit.collider.gameObject.transform.parent;
            var root = parent.transform.parent.gameObject;
            var controller = root.gameObject.GetComponent<ItemLotteryArea>();
            return controller.prizeType;
        }
        return ItemLotteryArea.PrizeType.None;
    }
}
