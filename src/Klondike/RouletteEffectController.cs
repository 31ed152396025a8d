using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Klondike
{
    /// <summary>
    /// Shows a roulette prize, then destroys its own object after showSeconds; callers wait for
    /// that to close the roulette.
    /// </summary>
    public class RouletteEffectController : MonoBehaviour
    {
        [SerializeField]
        private Image prizeImage;

        public float showSeconds = 2.0f;

        public static RouletteEffectController Create(GameObject prefab, Transform parent, Sprite sprite)
        {
            var go = prefab.Copy();
            go.transform.SetParent(parent);
            go.transform.Init();
            go.transform.SetAsLastSibling();
            var effect = go.GetComponent<RouletteEffectController>();
            effect.prizeImage.sprite = sprite;
            return effect;
        }

        IEnumerator Start()
        {
            yield return new WaitForSeconds(showSeconds);
            Destroy(gameObject);
        }
    }
}
