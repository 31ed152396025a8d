/*
 * Holds one roulette area's prize kind and its image. Areas start as None in Awake and become
 * Design or Item when a caller swaps in the matching sprite, and IndicatorChecker reads Prize.
 */
using UnityEngine;
using UnityEngine.UI;

public class LotteryAreaController : MonoBehaviour
{
    [SerializeField]
    private GameObject failArea; //外れ部分
    [SerializeField]
    private GameObject failColliderArea;
    [SerializeField]
    private Image areaSprite; //各エリア（中身は当たりか外れか）

    private GameObject fadeoutObj;

    public enum PrizeType
    {
        None,
        Design,
        Item
    }
    /// <summary>
    /// The setter is public, so the kind can also change without swapping the sprite.
    /// </summary>
    public PrizeType Prize { get; set; }

    void Awake()
    {
        //初期化
        Prize = PrizeType.None;
    }

    public void ChangeAreaTypeToDesign(Sprite winAreaSprite)
    {
        Prize = PrizeType.Design;
        areaSprite.sprite = winAreaSprite;
    }

    public void ChangeAreaTypeToItem(Sprite randomItemSprite)
    {
        Prize = PrizeType.Item;
        areaSprite.sprite = randomItemSprite;
    }
}
