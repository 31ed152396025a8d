/*
 * Holds twelve voice clips as an asset and exposes them by index, in the fixed order built in
 * Awake.
 */
using UnityEngine;

public class VoiceClips : ScriptableObject {
	public AudioClip start;
	public AudioClip stock;
	public AudioClip foundation;
	public AudioClip regular1;
	public AudioClip regular2;
	public AudioClip regular3;
	public AudioClip regular4;
    public AudioClip regular5;
	public AudioClip menu;
	public AudioClip back;
	public AudioClip item;
	public AudioClip clear;
    private UnityEngine.AudioClip[] clips;
    
	public UnityEngine.AudioClip this[int index] {
		get {
			return clips [index];
		}
	}

	public int Count {
		get {
			return clips.Length;
		}
	}

	private void Awake() {
		// This order sets the indices: 0 is start, 3 to 7 are regular1 to regular5, and 11 is
		// clear, so Count is 12.
		clips = new UnityEngine.AudioClip[12] {
			start,
			stock,
			foundation,
			regular1,
			regular2,
			regular3,
			regular4,
			regular5,
			menu,
			back,
			item,
			clear
		};
	}
}
