using System.Collections;
using UnityEngine;
using UniRx;

namespace Klondike
{
	/// <summary>
	/// The boot scene's component. Its object holds the app-wide singletons and is kept across scenes.
	/// It loads the save data, then opens the game scene when a suspended table waits and the app was
	/// not left on the title, else the title.
	/// </summary>
	public class BootScene : MonoBehaviour
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			SaveManager.SharedInstance.Load();
			AudioManager.SharedInstance.Initialize(SaveManager.config.se, SaveManager.config.bgm);
			VoiceManager.SharedInstance.setVoiceVolume(SaveManager.config.voice);
			ReviewReminderProxy.SharedInstance.EnsureDefinitions();
		}

		IEnumerator Start()
		{
			// The card views take the chosen card design from the cache when a table is built; the
			// bundles load once the loader has initialized.
			while (!AssetBundleLoader.SharedInstance.InitDone)
			{
				yield return null;
			}
			yield return AssetBundleLoader.SharedInstance.LoadCardsAsset(SaveManager.design.currentCard.Value).First().ToYieldInstruction();
			// The first scene opens once the remote settings are in and the login check, which waits for
			// the network, has run.
			while (!DatastoreManager.SharedInstance.Initialized || NetworkController.SharedInstance.IsAnyConnect())
			{
				yield return null;
			}

			var leftOnTitle = PrefsSerialize.LoadInt(Keystore.quit_on_title, 0) == 1;
			SceneLoader.Load(PrefsSerialize.IsLoadable(Keystore.table_data) && !leftOnTitle ? "game" : "title");
		}
	}
}
