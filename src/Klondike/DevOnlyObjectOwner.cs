/*
 * In non-release builds, instantiates a prefab under this object during Awake.
 */
using UnityEngine;

namespace Klondike
{
	public class DevOnlyObjectOwner : MonoBehaviour
	{
		public GameObject prefab;

		void Awake()
		{
			if (Constants.Release) return;
			Debug.Log("dev only");
			GameObject go = prefab.Copy();
			go.transform.SetParent(transform);
			go.transform.Init();
		}
	}
}
