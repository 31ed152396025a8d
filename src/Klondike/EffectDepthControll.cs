/*
 * Sets the renderer's material to render queue 4000, the Overlay queue, so it draws after geometry
 * and transparent objects.
 */
using UnityEngine;

namespace Klondike
{
	public class EffectDepthControll : MonoBehaviour
	{
		/// <summary>
		/// 描画順を手前に設定する
		/// </summary>
		void Start ()
		{
			GetComponent<Renderer>().material.renderQueue = 4000;
		}
	}
}
