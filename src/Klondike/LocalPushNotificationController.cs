/*
 * Builds the local notification schedule as five entries, each a delay in seconds and a localized
 * message. The delays come from FixedNumber day counts, turned into seconds by chained unit
 * constants.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Klondike
{
  public class LocalPushNotificationController
  {
    public struct Definition
    {
      public int delaySeconds;
      public string message;
      public Definition(int delaySeconds, string message)
      {
        this.delaySeconds = delaySeconds; this.message = message;
      }
    }


    /// <summary>
    /// The messages are read from the Localize singleton at call time, so it must exist before this
    /// runs.
    /// </summary>
    public static IEnumerable<Definition> ReadDefinitions()
    {
      var d = new List<Definition>();
      // The first notification fires ten minutes before its day mark: DayToSec of the day count
      // minus MinToSec(10).
      d.Add(new Definition(DayToSec(FixedNumber.notification_1DayDelay) - MinToSec(10), UnityUtility.SingletonMonoBehaviour<Localize>.SharedInstance.GetText("LOCAL_PUSH_NOTIFICATION_1")));
      d.Add(new Definition(DayToSec(FixedNumber.notification_2DayDelay), UnityUtility.SingletonMonoBehaviour<Localize>.SharedInstance.GetText("LOCAL_PUSH_NOTIFICATION_2")));
      d.Add(new Definition(DayToSec(FixedNumber.notification_3DayDelay), UnityUtility.SingletonMonoBehaviour<Localize>.SharedInstance.GetText("LOCAL_PUSH_NOTIFICATION_3")));
      d.Add(new Definition(DayToSec(FixedNumber.notification_4DayDelay), UnityUtility.SingletonMonoBehaviour<Localize>.SharedInstance.GetText("LOCAL_PUSH_NOTIFICATION_4")));
      d.Add(new Definition(DayToSec(FixedNumber.notification_5DayDelay), UnityUtility.SingletonMonoBehaviour<Localize>.SharedInstance.GetText("LOCAL_PUSH_NOTIFICATION_5")));
      return d;
    }

    static int MinToSec(int min)
    {
      return min * FixedNumber.secondsPerMinute;
    }

    static int HourToSec(int hour)
    {
      return hour * FixedNumber.minutesPerHours * FixedNumber.secondsPerMinute;
    }

    static int DayToSec(int day)
    {
      // Multiplies days through hours and minutes into seconds using int arithmetic, so the
      // product must fit in an int.
      return day * FixedNumber.hoursPerDay * FixedNumber.minutesPerHours * FixedNumber.secondsPerMinute;
    }
  }
}
