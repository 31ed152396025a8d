/*
 * Reports the prize under the indicator, read from the LotteryAreaController two transform levels
 * above the collider found there, or None when nothing is hit.
 */
using UnityEngine;

public class IndicatorChecker : MonoBehaviour
{
    /// <summary>
    /// 針の下のあたり判定を持つオブジェクトを取得し、LotteryAreaControllerを使用して当たりかハズレを判定する
    /// </summary>
    public LotteryAreaController.PrizeType CheckPrize()
    {
        // A zero direction turns the raycast into a point test at the indicator's position.
        var hit = Physics2D.Raycast(gameObject.transform.position, Vector2.zero, Mathf.Infinity);
        if (hit.collider)
        {
            var parent = hit.collider.gameObject.transform.parent;
            var root = parent.transform.parent.gameObject;
            var controller = root.gameObject.GetComponent<LotteryAreaController>();
            return controller.Prize;
        }
        return LotteryAreaController.PrizeType.None;
    }
}
