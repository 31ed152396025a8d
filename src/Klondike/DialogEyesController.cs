/*
 * Blinks an eye object: after waitTime seconds, four steps each wait playTime seconds and then
 * toggle the object. The toggles run shown, hidden, shown, hidden, so each cycle ends with the eye
 * hidden and eyeNextState back at true.
 */
using UnityEngine;
using System.Collections;

namespace Klondike
{
	/// <summary>
	/// ダイアログ内の目を時々瞬かせます
	/// </summary>
	public class DialogEyesController : MonoBehaviour
	{
		public float waitTime = 0.5f;
		public float playTime = 0.1f;

		[SerializeField]
		private GameObject eye = null;

		private float startTime;
		private float loopTime;

		private bool eyeNextState = true;

		void Start()
		{
			startTime = waitTime;
			loopTime = playTime;
			
			StartCoroutine("Blink");
		}

		IEnumerator Blink()
		{
			while (startTime > 0f){
				yield return null;
				startTime -= Time.deltaTime;
			}
			yield return StartCoroutine("PlayPattern");
			yield return StartCoroutine("PlayPattern");
			yield return StartCoroutine("PlayPattern");
			yield return StartCoroutine("PlayPattern");
			startTime = waitTime;
			// Starts a new Blink coroutine for the next cycle instead of looping inside this one.
			StartCoroutine("Blink");
		}

		IEnumerator PlayPattern()
		{
			while (loopTime > 0f)
			{
				yield return null;
				loopTime -= Time.deltaTime;
			}

			eye.SetActive(eyeNextState);
			if (eyeNextState == true)
			{ 
				eyeNextState = false;
			}
			else
			{
				eyeNextState = true;
			}
			loopTime = playTime;
		}
	}
}
