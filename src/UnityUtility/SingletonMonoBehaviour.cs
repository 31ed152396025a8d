using UnityEngine;

namespace UnityUtility
{
	/// <summary>
	/// A component that exists once in the scene: SharedInstance is that instance, found once and kept
	/// until it is destroyed.
	/// </summary>
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T SharedInstance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}

		protected virtual void Awake()
		{
			if (instance == null)
			{
				instance = this as T;
			}
		}
	}
}
