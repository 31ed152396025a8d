/*
 * Declares an empty MonoBehaviour component with no members.
 */
using UnityEngine;
using UniRx;

namespace Klondike
{
    public class IOSStoreManager : MonoBehaviour
    {
    }
}
