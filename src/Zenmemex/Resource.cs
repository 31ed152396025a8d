/*
 * Loads prefabs from Resources by path and throws when none is found.
 */
using UnityEngine;

namespace Zenmemex
{
  public class Resource
  {
    /// <summary>
    /// Returns the loaded asset itself; the generic form calls Copy on it and then takes component
    /// T.
    /// </summary>
    public static GameObject Instantiate(string path)
    {
      var gameObject = UnityEngine.Resources.Load<GameObject>(path);
      if(gameObject == null)
        throw new System.Exception("not found source: " + path);
      return gameObject;
    }
    public static T Instantiate<T>(string path) where T : Component
    {
      return Instantiate(path).Copy()
        .GetComponent<T>();
    }
  }
}
