/*
 * Shows one wallpaper screen at a time: Create reuses the static obj while that instance is alive,
 * and the close button destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class WallpaperGallery : MonoBehaviour
{
    /// <summary>
    /// 一つのみ表示可能にする
    /// </summary>
    private static GameObject obj;
    [SerializeField]
    private Image wallpaper;
    [SerializeField]
    private Button closeButton;

    /// <summary>
    /// 壁紙一覧の画面を生成する
    /// </summary>
    public static GameObject Create(GameObject prefab, Sprite sprite)
    {
        // Unity's null check turns true once the previous screen is destroyed; while it lives, the
        // new sprite is not applied.
        if (obj == null)
        {
            var go = Instantiate(prefab);
            go.transform.SetAsLastSibling();
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.GetComponent<WallpaperGallery>().wallpaper.sprite = sprite;
            obj = go;
        }
        return obj;
    }

    void Start()
    {
        closeButton.OnClickAsObservable().Subscribe(_ =>
        {
            Destroy(gameObject);
        }).AddTo(gameObject);
    }
}
