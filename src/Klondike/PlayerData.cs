/*
 * Holds play statistics for each difficulty, with slots for normal, hard and easy in the order
 * PlayerDataCollector indexes them. The arrays carry no [Save] attribute, so they go through the
 * optional hash hooks instead of reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Klondike
{
  public class PlayerData : AutoHashSerialize
  {
    public int[] playedGame;
    public int[] wonGame;
    public float[] shortestTime;
    public float[] longestTime;
    public float[] totalTime;
    public int[] winWithoutUndo;
    public PlayerData()
    {
      playedGame = new int[3];
      wonGame = new int[3];
      shortestTime = new float[3];
      longestTime = new float[3];
      totalTime = new float[3];
      winWithoutUndo = new int[3];
    }

    /// <summary>
    /// Each array is stored whole under a capitalised key, which LoadOptionalHash reads back.
    /// </summary>
    protected override Hashtable ToOptionalHash()
    {

      return new Hashtable(){
        {"PlayedGame",playedGame},
        {"WonGame",wonGame},
        {"ShortestTime",shortestTime},
        {"LongestTime",longestTime},
        {"TotalTime",totalTime},
        {"WinWithoutUndo",winWithoutUndo}
      };
    }


    protected override void LoadOptionalHash(IDictionary data)
    {
      // A hash written for PlayerData holds the six arrays plus the app_version that
      // PrefsSerialize adds. A single entry therefore means no statistics are stored, and every
      // counter restarts at zero.
      if(data.Count == 1)
      {
        playedGame = new int[3];
        wonGame = new int[3];
        shortestTime = new float[3];
        longestTime = new float[3];
        totalTime = new float[3];
        winWithoutUndo = new int[3];
      }
      else
      {
        // Each element is converted back to int or float; the array length follows the stored
        // data, not the constructor's three.
        playedGame = data.GetEnumerable("PlayedGame").Select(Convert.ToInt32).ToArray();
        wonGame = data.GetEnumerable("WonGame").Select(Convert.ToInt32).ToArray();
        shortestTime = data.GetEnumerable("ShortestTime").Select(Convert.ToSingle).ToArray();
        longestTime = data.GetEnumerable("LongestTime").Select(Convert.ToSingle).ToArray();
        totalTime = data.GetEnumerable("TotalTime").Select(Convert.ToSingle).ToArray();
        winWithoutUndo = data.GetEnumerable("WinWithoutUndo").Select(Convert.ToInt32).ToArray();
      }
    }
  }
}
