using UnityEngine;

public class ItemLotteryArea : MonoBehaviour
{
    /// <summary>
    /// 当たり外れを表示するオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject area;

    /// <summary>
    /// 当たり外れを調べるコリジョンオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject colliderArea;

    /// <summary>
    /// アイテムの種類
    /// </summary>
    public enum PrizeType
    {
        Search,
        All,
        Move,
        /// <summary>
        /// None is also returned when no collider sits under the indicator.
        /// </summary>
        None
    }
    public PrizeType prizeType;
}
