/*
 * Shows the result window as soon as the result scene starts.
 */
using UnityEngine;
using Zenmemex;
using UnityUtility;
using Sylatec;
using Firebase.Analytics;

namespace Klondike {
    public class ResultScene : MonoBehaviour {
        public ResultWindow resultWindow;

        void Start () {
            resultWindow.ShowResult ();
        }
    }
}
