namespace Klondike {
	/// <summary>
	/// Fixed tuning values of the game.
	/// </summary>
	public static class FixedNumber {
		// Rewards: a clear gives 1 carrot (3 after a video); the hard level gives 1 diamond (2 after a video).
		public const int clearItemNum = 1;
		public const int viewAdItemNum = 3;
		public const int clearHardItemNum = 1;
		public const int viewAdHardItemNum = 2;
		// The carrot bonus dialog's video reward.
		public const int bonusItemNum = 3;

		// Items are counted locally, with no server.
		public const bool isConnectServer = false;

		// Undo history length (PlaytableBase default, Klondike table).
		public const int defaultMaxHistory = 100;
		public const int klondikeMaxHistory = 100;

		// Shuffle seeds are drawn from [0, maxSeed).
		public const int maxSeed = int.MaxValue;

		// AI move scores: out of a foundation last, onto a foundation first.
		public const int fromScore = -1;
		public const int baseScore = 0;
		public const int toScore = 10;

		// The deal waits (cards left in the stock / dealFrequencyModulator) seconds per card, and
		// stops waiting once that is shorter than a frame.
		public const int dealFrequencyModulator = 1000;
		public const float validIntervalThreshold = 1f / 60f;

		// Reminder notifications, in days after leaving the game.
		public const int notification_1DayDelay = 1;
		public const int notification_2DayDelay = 2;
		public const int notification_3DayDelay = 3;
		public const int notification_4DayDelay = 4;
		public const int notification_5DayDelay = 5;

		public const int secondsPerMinute = 60;
		public const int minutesPerHours = 60;
		public const int hoursPerDay = 24;
	}
}
