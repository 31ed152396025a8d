using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// The i-mobile partner and media ids shared by every i-mobile ad of the app.
    /// </summary>
    public class ImobileCommonID : MonoBehaviour
    {
        public string PartnerId;
        public string AndroidMediaId;
    }
}
