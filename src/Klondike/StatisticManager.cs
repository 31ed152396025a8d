/*
 * Fills the statistics window once, in Start. For each difficulty index it copies plays, wins,
 * shortest, longest and total time, and wins without undo, from SaveManager.playerData into the
 * matching Text. The close button plays a sound and destroys the window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
    /// <summary>
    /// The statistic_window: SaveManager.playerData per level. Each Text array is indexed like the
    /// stats, by PlayerDataCollector.DifficultyMode (0 normal, 1 hard, 2 easy).
    /// </summary>
    public class StatisticManager : MonoBehaviour
    {
        [SerializeField] Text[] played;
        [SerializeField] Text[] won;
        [SerializeField] Text[] shortestTime;
        [SerializeField] Text[] longestTime;
        [SerializeField] Text[] totalTime;
        [SerializeField] Text[] winWithoutUndo;
        [SerializeField] Button closeButton;

        void Start()
        {
            closeButton.onClick.AddListener(Close);
            var data = SaveManager.playerData;
            // The loop length comes from played, so every other Text array and every stats array
            // must have at least that many entries.
            for (int i = 0; i < played.Length; i++)
            {
                played[i].text = data.playedGame[i].ToString();
                won[i].text = data.wonGame[i].ToString();
                // A time of 0 means no win yet on that level.
                shortestTime[i].text = FormatTime(data.shortestTime[i]);
                longestTime[i].text = FormatTime(data.longestTime[i]);
                totalTime[i].text = Formatter.HoursFormatedString(data.totalTime[i], Formatter.Language.English);
                winWithoutUndo[i].text = data.winWithoutUndo[i].ToString();
            }
        }

        static string FormatTime(float seconds)
        {
            // Any time not above zero, negative ones included, shows the dashes placeholder.
            return seconds > 0 ? Formatter.FormatedString(seconds, Formatter.Language.English) : "--:--.--";
        }

        void Close()
        {
            AudioManager.SharedInstance.PlaySE(Keystore.se_button_back);
            Destroy(gameObject);
        }
    }
}
