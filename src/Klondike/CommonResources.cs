using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// Assets shared across scenes: the UI fonts that FontSetter puts on texts.
    /// </summary>
    public class CommonResources : CachedSingletonMonoBehaviour<CommonResources>
    {
        public Font uiFontNormal;
        public Font uiFontNumber;
    }
}
