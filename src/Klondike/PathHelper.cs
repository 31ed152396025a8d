/*
 * Joins path pieces with single slashes and drops empty segments, so "a/" and "/b" give "a/b";
 * input with no segments at all makes Aggregate throw.
 */
using UnityEngine;
using System.Linq;

namespace Klondike
{
  public class PathHelper : MonoBehaviour
  {
    public static string CombinePath(params string [] paths) {
      var sepa = new string [] { "/" };
      return paths.SelectMany(path => path.Split(sepa, System.StringSplitOptions.RemoveEmptyEntries)).Aggregate((p1, p2) => p1 + "/" + p2);
    }
  }
}
