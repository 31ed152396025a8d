/*
 * Plays the game-clear presentation as soon as the window wakes: a sound effect, a clear voice one
 * frame later, a pop-in for the text and a growing halo. When the BGM setting is above zero, it
 * also switches to the result music after two seconds. Clicking the cover button only sends a
 * signal through ObserveClose; the window does not remove itself.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;

namespace Klondike
{
    public class LLClearWindow : MonoBehaviour
    {
        public GameObject textWidget = null;
        public GameObject haloWidget = null;
        public Button coverButton = null;
        public Vector3 rotateHalo;

        private Subject<Unit> OnCloseSubject = new Subject<Unit>();

        public IObservable<Unit> ObserveClose()
        {
            return OnCloseSubject.AsObservable();
        }

        void Awake()
        {
            coverButton.onClick.AddListener(() => {
                OnCloseSubject.OnNext(Unit.Default);
            });

            CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_game_clear, 0.3f);

            Observable.NextFrame().Subscribe(_ =>
            {
                VoiceManager.SharedInstance.PlayClearVoice();
            });
            
            // The coroutine is started by name, so this string must match the method name exactly.
            if (SaveManager.config.bgm > 0f) StartCoroutine("playClearBGM");

            textWidget.gameObject.SetActive(true);
            textWidget.transform.localScale = Vector3.zero;
            
            var chain = new GoTweenChain();
            // The text first overshoots to a wide 1.6 by 1.3 in 0.1 seconds, then settles back to
            // 1 with a BackOut ease over 0.2 seconds.
            chain.append(new GoTween(
                textWidget.transform,
                0.1f,
                new GoTweenConfig().scale(new Vector3(1.6f, 1.3f, 1f))
            ));

            chain.append(new GoTween(
                textWidget.transform,
                0.20f,
                new GoTweenConfig()
                    .scale(new Vector3(1.0f, 1.0f, 1f))
                    .setEaseType(GoEaseType.BackOut)
            ));

            chain.play();

            haloWidget.transform.localScale = Vector3.zero;

            new GoTweenConfig()
                .scale(new Vector3(1f, 1f, 1f))
                .setEaseType(GoEaseType.CircOut)
                .Play(haloWidget.transform, 0.3f);
        }

        System.Collections.IEnumerator playClearBGM()
        {
            yield return new WaitForSeconds(2f);
            CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.StopBGM();
            CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlayBGM(Keystore.bgm_result);
        }
    }
}
