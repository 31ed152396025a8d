namespace Klondike {
	/// <summary>
	/// Play time counters on the game clock (UnityEngine.Time.time, scaled time).
	/// </summary>
	public static class TimeController {
		public class TimeCounter {
			float counted;	// time counted before the current run
			float runFrom;	// Time.time when the current run began
			bool paused;

			public TimeCounter(float start) {
				counted = start;
				runFrom = UnityEngine.Time.time;
			}

			public float GetElapsedTime() {
				return paused ? counted : counted + UnityEngine.Time.time - runFrom;
			}

			public void Pause() {
				if (paused) {
					return;
				}
				counted = GetElapsedTime();
				paused = true;
			}

			/// <summary>
			/// Resumes a paused counter; a running one goes on as it is.
			/// </summary>
			public void ReStart() {
				if (!paused) {
					return;
				}
				runFrom = UnityEngine.Time.time;
				paused = false;
			}
		}

		/// <summary>
		/// A running counter that starts at start seconds.
		/// </summary>
		public static TimeCounter GetCounter(float start) {
			return new TimeCounter(start);
		}
	}
}
