/*
 * Formats a number of seconds as clock strings: mm:ss.cc, mm:ss or hh:mm:ss.cc.
 * FormatedStringAutoLang picks a Language from the current Localize setting and delegates to
 * FormatedString.
 */
using System;
using UnityEngine;
using UnityUtility;

namespace Klondike {
public class Formatter
{
    public enum Language
    {
        Japanese,
        English,
    }

    public static string FormatedString(float seconds, Language lang)
    {
        int minute = (int)(seconds / 60);
        int sec = (int)(seconds % 60);
        // Example: 125.678 gives minute 2, sec 5 and hundredths floor(67.8) = 67, so the result is
        // "02:05.67". Minutes never wrap at 60, so 3700 gives "61:40.00".
        int milliSec = Mathf.FloorToInt((seconds % 1) * 100);

        return string.Format("{0:00}:{1:00}.{2:00}", minute, sec, milliSec);
    }

    public static string FormatedStringWithoutMilisec(float seconds, Language lang)
    {
        int minute = (int)(seconds / 60);
        int sec = (int)(seconds % 60);

        return string.Format("{0:00}:{1:00}", minute, sec);
    }
    public static string HoursFormatedString(float seconds, Language lang)
    {
        int hour = (int)(seconds / 3600);
        // Example: 3725.5 gives hour 1, minute (125.5/60) = 2, sec 5 and hundredths 50, so the
        // result is "01:02:05.50".
        int minute = (int)((seconds % 3600) / 60);
        int sec = (int)(seconds % 60);
        int milliSec = Mathf.FloorToInt((seconds % 1) * 100);

        return string.Format("{0:00}:{1:00}:{2:00}.{3:00}", hour, minute, sec, milliSec);
    }

    public static string FormatedStringAutoLang(float seconds)
    {
        if (Localize.SharedInstance.GetLanguage().Equals(Localize.SharedInstance.GetLanguageHeader(SystemLanguage.Japanese)))
        {
            return FormatedString(seconds, Language.Japanese);
        }
        else
        {
            return FormatedString(seconds, Language.English);
        }
    }
}
}
