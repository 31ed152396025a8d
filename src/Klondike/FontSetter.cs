/*
 * Sets the font of the Text on the same object in Awake, taking the normal or number font from the
 * shared CommonResources instance according to fontType. RequireComponent guarantees the Text
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
    [RequireComponent(typeof(Text))]
    public class FontSetter : MonoBehaviour
    {

        public enum FontType
        {
            NORMAL,
            NUMBER
            ,
        }

        public FontType fontType;

        void Awake()
        {
            switch (fontType)
            {
                case FontType.NORMAL:
                    gameObject.GetComponent<Text>().font = CachedSingletonMonoBehaviour<CommonResources>.SharedInstance.uiFontNormal;
                    break;
                case FontType.NUMBER:
                    gameObject.GetComponent<Text>().font = CachedSingletonMonoBehaviour<CommonResources>.SharedInstance.uiFontNumber;
                    break;
            }
        }

    }
}
