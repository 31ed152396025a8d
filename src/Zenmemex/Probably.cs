/*
 * Returns true when a uniform roll between 0 and 1 is at most rate.
 */
using UnityEngine;

namespace Zenmemex
{
  public static class Probably
  {
    public static bool True(float rate)
    {
      return Random.Range(0f, 1f) <= rate;
    }
  }
}
