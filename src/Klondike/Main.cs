/*
 * Runs one Klondike game for a GameScene: it builds the Playtable model, creates the PlayView that
 * shows it, switches game states and keeps saved data in step. NewGame starts from a freshly
 * generated, shuffled deck in the deal state. LoadGame restores the table saved under
 * Keystore.table_data and resumes play. Initialize must set the scene before either call, since
 * the view is parented under scene.screen.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using UniRx;
using Zenmemex;

namespace Klondike
{
	public class Main : SolitaireGameRoutine
	{
		public GameScene scene;
		public Playtable table;

		public PlayView uiTable;

		public Main ()
		{
		}

		public void Initialize(GameScene scene)
		{
			this.scene = scene;
		}

		public override void NewGame() {
			table = new Playtable();
			table.onChangeValue += OnChangeValue;

			table.Initialize(new KlondikeDeckGenerator().Generate());

			CreatUITable ();

			SwitchState<DealState>();

			SaveManager.status.isUsedItem = false;
			CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.SetDifficultyMode(PlayerPrefs.GetInt("game_level"));
			CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.CreateGameData();

			// Three seconds on, on the easy level only, the aces are moved; the delay leaves the deal
			// state time to run first.
			Observable.Timer(TimeSpan.FromSeconds(3f)).Subscribe (_ => {
				if(PlayerPrefs.GetInt("game_level") == (int)Config.Level.Easy)
				{
					uiTable.MoveAceToSixCards();
				}
			}).AddTo(this);
		}

		public override void LoadGame() {
			table = new Playtable();
			PrefsSerialize.Load(Keystore.table_data, table);
			table.onChangeValue += OnChangeValue;

			CreatUITable ();
			// A loaded table already holds its cards, so the view is refreshed at once and the
			// deal state is skipped.
			uiTable.ReloadAll ();

			SwitchState<PlayState>();

			CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.SetDifficultyMode(PlayerPrefs.GetInt("game_level"));
			CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.LoadGameData();
		}

		private void CreatUITable() {
			uiTable = Resource.Instantiate<PlayView> ("klondike_playtable");
			uiTable.transform.SetParent (scene.screen.transform);
			uiTable.transform.Init ();
			uiTable.Initialize (this);

			// With zero position and size delta, the view fills the area its anchors span inside
			// the screen.
			uiTable.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
			uiTable.GetComponent<RectTransform> ().sizeDelta = Vector2.zero;
		}

		public override void Save() {
			// デッドロック中は保存したら終了って方針だったし、保存するときは最初から始めるから
			if(!(currentState is PlayState)) {
				return;
			}
			PrefsSerialize.Save(Keystore.table_data, table);
		}

		public void Delete()
		{
			PrefsSerialize.Delete (Keystore.table_data);
		}

		public void Reset() {
			CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.collectGameData();
			CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.CreateGameData();
			// 新しいゲームを初めたい
			scene.StartNewGame();
		}

		public void Exit() {
			// Save only writes while in PlayState, so exiting from any other state leaves the
			// stored table data as it was.
			Save ();
			CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.SaveGameData();
			scene.QuitGame();
		}

		public PlayView GetPlayView() {
			return uiTable;
		}
	}
}
