/*
 * Loads a scene by name, first storing the current scene's index and name as the previous ones.
 */
using UnityEngine;

namespace Klondike
{
	public class SceneLoader : CachedSingletonMonoBehaviour<SceneLoader>
	{
		public static int previousIndex = 0;
		public static string previousName;
		public SceneLoader ()
		{
		}

		public static void Load(string scene)
		{
			previousIndex = Application.loadedLevel;
			previousName = Application.loadedLevelName;
			Application.LoadLevel(scene);
		}
	}
}
