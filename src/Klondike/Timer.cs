/*
 * Counts down a recovery period measured from a stored start time and publishes the time left once
 * a second through a reactive property. Awake restores the start time saved under the GameObject's
 * name, Start polls the clock, and StartTimer and FinishTimer begin and end a countdown. The start
 * time is written back on pause and quit.
 */
using System;
using UnityEngine;
using UniRx;

namespace Klondike
{
    public class Timer : MonoBehaviour
    {
        public ReactiveProperty<TimeSpan> RecoveryTimeLeft { get; private set; }
        
        [SerializeField] private int recoveryMinutes;

        public bool IsStop { get; private set; }

        private DateTime StartTime { get; set; }

        private TimeSpan FullRecoveryTime { get; set; }

        public static Timer Find(string objectName)
        {
            Timer[] timers = GameObject.FindObjectsOfType<Timer>();
            // Returns null when no Timer's GameObject has that name.
            return Array.Find(timers, t => t.gameObject.name == objectName);
        }

        private void Awake()
        {
            FullRecoveryTime = new TimeSpan(0, recoveryMinutes, 0);
            RecoveryTimeLeft = new ReactiveProperty<TimeSpan>(TimeSpan.Zero);

            if (PrefsSerialize.Has(gameObject.name))
            {
                StartTime = new DateTime(long.Parse(PrefsSerialize.LoadString(gameObject.name, null)));

            }
            // With nothing stored, StartTime stays at tick zero, so the first tick finishes the
            // timer.
            IsStop = false;
        }

        private void Start()
        {
            Observable.Interval(TimeSpan.FromSeconds(1))
                .Subscribe(_ =>
                {
                    if (IsStop)
                        return;

                    // For example, 30 recovery minutes started 10 minutes ago leaves 20 minutes.
                    RecoveryTimeLeft.Value = FullRecoveryTime - (DateTime.Now - StartTime);

                    if (RecoveryTimeLeft.Value.TotalSeconds <= 0)
                    {
                        FinishTimer();
                    }

                }).AddTo(this);
        }
        private void OnApplicationPause(bool pauseStatus)
        {
            if(pauseStatus)
                Save();
        }
        private void OnApplicationQuit()
        {
            Save();
        }
        private void Save()
        {
            PrefsSerialize.SaveString(gameObject.name, StartTime.Ticks.ToString());
        }

        public void StartTimer()
        {
            IsStop = false;
            StartTime = DateTime.Now;
        }

        public void FinishTimer()
        {
            IsStop = true;
            // Tick zero is saved, so a restored finished timer ends again on its first tick.
            StartTime = new DateTime(0);
            RecoveryTimeLeft.Value = TimeSpan.Zero;
        }
    }
}
