/*
 * Spins this object steadily about its own Z axis.
 */
using UnityEngine;

public class RouletteSuccessEffectHaloUI : MonoBehaviour
{
	private Transform cachedTransform;
	private void Awake()
	{
		cachedTransform = base.transform;
	}

	private void Update()
	{
		// At 72 degrees per second, a full turn takes five seconds.
		cachedTransform.localRotation *= Quaternion.Euler(0f, 0f, 72f * Time.deltaTime);
	}
}
