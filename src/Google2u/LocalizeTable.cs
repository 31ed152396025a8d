/*
 * Static table of English and Japanese strings, filled once by the static constructor and looked
 * up by key through Rows. It holds the six help paragraphs, the review reminder dialog texts and
 * five local notification texts. Add builds each LocalizeRow from a key and its two texts and
 * stores it under that same key.
 */
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	/// The Localize sheet: each key with its en and ja row.
	/// </summary>
	public static class LocalizeTable
	{
		/// <summary>
		/// Public and mutable, so any caller can add or remove rows after the table is built; the
		/// first access to it runs the static constructor that fills it.
		/// </summary>
		public static readonly Dictionary<string, LocalizeRow> Rows = new Dictionary<string, LocalizeRow>();

		static void Add(string key, string en, string ja)
		{
			// Dictionary.Add throws on a repeated key, and inside the static constructor that
			// makes the whole type fail to initialise, so every key below must be unique.
			Rows.Add(key, new LocalizeRow(key, en, ja));
		}

		static LocalizeTable()
		{
			Add("help_body_1",
				"Move all 52 cards to the four foundations. Each foundation takes one suit, from Ace up to King.",
				"52枚のカードをすべて4つの組札に移せばクリアです。組札にはマークごとにAからKまで順に重ねます。");
			Add("help_body_2",
				"In the seven columns, put a card on one a rank higher of the other colour: red on black, black on red. Only a King can go into an empty column.",
				"7つの列では、色が違い数字が1つ大きいカードの上に重ねられます（黒の上に赤、赤の上に黒）。空いた列に置けるのはKだけです。");
			Add("help_body_3",
				"Tap the stock to turn up a card. When the stock is empty, tap it again to turn the cards back over.",
				"山札をタップするとカードが1枚めくれます。山札がなくなったら、もう一度タップするとめくったカードが山札に戻ります。");
			Add("help_body_4",
				"Drag a card, or a run of face-up cards, to move it. Tap a card to send it where it fits, the foundations first. A face-down card turns up when it is uncovered.",
				"カードや表向きのカードの列はドラッグで動かせます。タップすると置ける場所へ移動します（組札が優先）。裏向きのカードは上のカードがなくなると表になります。");
			Add("help_body_5",
				"Stuck? Use an item. Search marks where the Aces are, Ace to Pile sends the Aces to the foundations, and One Card to Pile lets you take any card from the stock.",
				"困ったときはアイテムを使いましょう。サーチはAの場所に印を付け、エース移動はAを組札へ送り、1枚移動は山札から好きなカードを1枚取り出せます。");
			Add("help_body_6",
				"Undo takes back your last move. From the menu you can deal again, go back to the title or change the settings.",
				"「戻す」で1手前に戻れます。メニューからは配り直し、タイトルへ戻る、設定の変更ができます。");

			Add("ReviewReminder_Title", "Enjoying Solitaire?", "ソリティアを楽しんでいますか？");
			Add("ReviewReminder_Message",
				"If you like the game, please take a moment to rate it. Thank you for your support!",
				"気に入っていただけたら、ぜひレビューで評価をお願いします。応援ありがとうございます！");
			Add("ReviewReminder_Rate", "Rate now", "評価する");
			Add("ReviewReminder_Remind", "Later", "あとで");
			Add("ReviewReminder_Decline", "No, thanks", "評価しない");

			// There is no _6 key, so reading Rows["LOCAL_PUSH_NOTIFICATION_6"] would throw
			// KeyNotFoundException, as would any key not added here.
			Add("LOCAL_PUSH_NOTIFICATION_1", "A new deal is waiting for you. Come and play a round!", "新しいカードが配られています。1回遊んでみませんか？");
			Add("LOCAL_PUSH_NOTIFICATION_2", "The cards miss you. How about a quick game?", "カードたちが待っています。ちょっとひと休みに1ゲームいかが？");
			Add("LOCAL_PUSH_NOTIFICATION_3", "Can you beat your best time today?", "今日はベストタイムを更新できるかな？");
			Add("LOCAL_PUSH_NOTIFICATION_4", "Your table is ready whenever you are.", "いつでも遊べるように準備して待っています。");
			Add("LOCAL_PUSH_NOTIFICATION_5", "It has been a while! Drop by for a relaxing game of Solitaire.", "お久しぶりです！のんびりソリティアで遊びに来てください。");
		}
	}
}
