// The scripted run: a first launch, the title, a normal game, a few moves, undo, a pause and
// a fresh start that resumes the table, and the way back to the title. Each numbered line is read from
// the game's own state after the frames ran; the engine's log goes to stderr only for errors.
using System;
using System.Linq;
using Klondike;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
	static class Program
	{
		static int Main()
		{
			Debug.unityLogger.logEnabled = false;
			var seen = new System.Collections.Generic.HashSet<string>();
			Application.logMessageReceived += (text, stack, type) =>
			{
				if ((type == LogType.Error || type == LogType.Exception) && seen.Add(text)) Console.Error.WriteLine(type + ": " + text);
			};
			PlayerPrefs.DeleteAll();
			UnityEngine.Random.InitState(1);

			// 1. First launch: the boot loads the save data, the settings fall back offline, the title opens.
			int carrotsBefore = 0;
			Host.Start(() => carrotsBefore = SaveManager.status.Carrots.Value);
			Host.WaitUntil(() => DatastoreManager.SharedInstance.Initialized && !NetworkController.SharedInstance.IsAnyConnect());
			Host.Wait(0.5f);
			var data = DatastoreManager.SharedInstance.AdData;
			bool offline = JsonUtility.ToJson(data) == JsonUtility.ToJson(DatastoreJSON.CreateOfflineData());
			Say(1, string.Format("boot: save data loaded (status {0}, config {1}, design {2}, player data {3}); remote settings: {4} (banner {5}, rectangle {6}, interstitials {7}, every {8} menu calls); first scene: {9}",
				SaveManager.status != null, SaveManager.config != null, SaveManager.design != null, SaveManager.playerData != null,
				offline ? "offline data" : "remote data", DatastoreManager.SharedInstance.bannerType, DatastoreManager.SharedInstance.rectangleType,
				string.Join("/", DatastoreManager.SharedInstance.interstitialTypes), DatastoreManager.SharedInstance.InterstitialInterval,
				Application.loadedLevelName));

			// 2. The first login's bonus.
			Say(2, string.Format("title: login day {0}, week {1}: carrots {2} -> {3}, diamonds {4}",
				SaveManager.status.loginDays, SaveManager.status.loginWeeks, carrotsBefore, SaveManager.status.Carrots.Value, SaveManager.status.Diamonds.Value));

			// 3. Start, the normal level, the waiting window and its start button.
			var title = Object.FindObjectOfType<TitleWindow>();
			Host.Click(title, "startButton");
			Host.Click(Object.FindObjectOfType<OptionWindow>(), "normalButton");
			Host.Wait(0.5f);
			var waiting = Object.FindObjectOfType<WaitingWindow>();
			string before = string.Format("\"{0}\", start button shown {1}", waiting.loadingLabel.text, waiting.startButton.gameObject.activeSelf);
			Host.Wait(3.5f);
			Say(3, string.Format("normal level chosen: waiting window {0}; after 4 s start button shown {1}",
				before, waiting.startButton.gameObject.activeSelf));
			UnityEngine.Random.InitState(5);
			Host.Click(waiting.startButton);
			Host.WaitUntil(() => Application.loadedLevelName == "game" && Host.Main != null && Host.Main.GameIsReady());
			Host.Wait(1f);
			Console.WriteLine("   scene {0}, game_level {1}, how-to window shown on the first play {2}",
				Application.loadedLevelName, PlayerPrefs.GetInt("game_level"), HowtoWindow.Instance != null);
			if (HowtoWindow.Instance != null)
			{
				Host.Click(HowtoWindow.Instance, "closeButton");
				Host.Wait(0.5f);
			}

			// 4. The dealt table.
			var main = Host.Main;
			var stock = main.uiTable.stock;
			Say(4, string.Format("dealt table ({0}):\n{1}\n   stock: {2} cards, label \"{3}\"", main.GetComponentsInChildren<GameState>().First(s => s.enabled).GetType().Name,
				Indent(main.table.ToString()), main.table.stock.m_cards.Count, Host.Child(stock, "countLabel").GetComponent<SUILabel>().label.text));

			// 5. Three stock taps.
			Say(5, "three stock taps:");
			for (int i = 1; i <= 3; i++)
			{
				Host.Click(stock, "buttonSprite");
				Host.Wait(0.5f);
				Console.WriteLine("   tap {0}: waste top {1}, stock label \"{2}\"", i, main.table.stock.GetTop(),
					Host.Child(stock, "countLabel").GetComponent<SUILabel>().label.text);
			}

			// 6. A tap on a card that can move, then on one that cannot (the game itself says which can:
			// Playtable.CreateMoveParamAuto, as a tap uses it); the stock is drawn on until one can.
			Func<UICard, CardSpaceModel> spaceOf = c => main.table.tableaus.Cast<CardSpaceModel>().Concat(new CardSpaceModel[] { main.table.stock })
				.First(s => s.m_cards.Contains(c.Data));
			Func<bool, UICard> find = canMove => Object.FindObjectsOfType<UICard>()
				.Where(c => !c.IsBack && (c.Data == main.table.stock.GetTop() || main.table.tableaus.Any(t => t.m_cards.LastOrDefault() == c.Data)))
				.FirstOrDefault(c => (main.table.CreateMoveParamAuto(spaceOf(c), c.Data) != null) == canMove);
			for (int i = 0; i < 24 && find(true) == null; i++)
			{
				Host.Click(stock, "buttonSprite");
				Host.Wait(0.5f);
			}
			var movable = find(true);
			string beforeMove = main.table.ToString();
			Host.Tap(movable);
			Host.Wait(1f);
			string afterMove = main.table.ToString();
			Say(6, string.Format("tap on {0} (can move):\n{1}", movable.Data, Indent(afterMove)));
			var stuck = find(false);
			Host.Tap(stuck);
			Host.Wait(1f);
			Console.WriteLine("   tap on {0} (cannot move): table unchanged {1}", stuck.Data, main.table.ToString() == afterMove);

			// 7. Undo.
			Host.Click(main.uiTable, "undoButton");
			Host.Wait(1f);
			Say(7, string.Format("undo button:\n{0}\n   same as before the move {1}", Indent(main.table.ToString()), main.table.ToString() == beforeMove));

			// 8. The app paused, then started afresh.
			string paused = main.table.ToString();
			Engine.Pause(true);
			Host.Start();
			Host.WaitUntil(() => Host.Main != null && Host.Main.GameIsReady());
			Host.Wait(1f);
			Say(8, string.Format("paused and started afresh: boot opened the {0} scene; table:\n{1}\n   same as before the pause {2}",
				Application.loadedLevelName, Indent(Host.Main.table.ToString()), Host.Main.table.ToString() == paused));

			// 9. The menu's title button.
			Host.Click(Host.Main.uiTable, "menuButton");
			Host.Wait(0.5f);
			Host.Click(MenuWindow.Instance, "titleButton");
			Host.WaitUntil(() => Application.loadedLevelName == "title", 5f);
			Host.Wait(0.5f);
			Say(9, string.Format("menu, title button: the {0} scene loaded (table saved {1})", Application.loadedLevelName,
				PrefsSerialize.IsLoadable(Keystore.table_data)));
			return 0;
		}

		static void Say(int n, string text) { Console.WriteLine(n + ". " + text); }

		static string Indent(string text) { return "   " + text.Replace("\n", "\n   "); }
	}
}
