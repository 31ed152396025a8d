/*
 * Spins this object steadily around its local Z axis.
 */
using UnityEngine;

public class ItemRewardWindowHaloUI:MonoBehaviour
{
	private Transform cachedTransform;

	private void Awake()
	{
		this.cachedTransform = base.transform;
	}

	private void Update()
	{
		// 72 degrees per second times deltaTime gives one full turn every 5 seconds at any frame
		// rate.
		this.cachedTransform.localRotation = this.cachedTransform.localRotation * Quaternion.Euler(0f, 0f, 72f * Time.deltaTime);
	}
}
