/*
 * Singleton component that parses a JSON string into a given type with Unity's JsonUtility.
 */
using UnityEngine;

namespace Klondike
{
    public class CommonUtility : CachedSingletonMonoBehaviour<CommonUtility>
    {
        public T ConvertData<T>(string json)
        {
            return JsonUtility.FromJson<T>(json);
        }
    }
}
