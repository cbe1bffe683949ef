/*
 * Plays the game's sound effects through static methods, each firing its own clip once at its own
 * volume on the AudioSource of this object. Awake stores this instance and its source in statics,
 * so the static methods work only after Awake and use whichever instance woke last.
 */
using UnityEngine;

public class AudioClipPlayer : MonoBehaviour {
	[SerializeField] private AudioClip itsStartClip = default;
	[SerializeField] private float itsStartVolume = default;

	[SerializeField] private AudioClip itsCellClip = default;
	[SerializeField] private float itsCellVolume = default;

	[SerializeField] private AudioClip itsClearClip = default;
	[SerializeField] private float itsClearVolume = default;

	[SerializeField] private AudioClip itsDeadendClip = default;
	[SerializeField] private float itsDeadendVolume = default;

	[SerializeField] private AudioClip itsUndoClip = default;
	[SerializeField] private float itsUndoVolume = default;

	[SerializeField] private AudioClip itsRedoClip = default;
	[SerializeField] private float itsRedoVolume = default;


	private static AudioClipPlayer itsPlayerInstance;
	/// <summary>
	/// PlayOneShot lets overlapping effects layer on this single shared source instead of cutting
	/// each other off.
	/// </summary>
	private static AudioSource itsAudio;

	private void Awake() {
		itsPlayerInstance = this;
		itsAudio = this.GetComponent<AudioSource>();
	}

	public static void PlayStart() {
		itsAudio.PlayOneShot(itsPlayerInstance.itsStartClip, itsPlayerInstance.itsStartVolume);
	}
	public static void PlayCell() {
		itsAudio.PlayOneShot(itsPlayerInstance.itsCellClip, itsPlayerInstance.itsCellVolume);
	}
	public static void PlayClear() {
		itsAudio.PlayOneShot(itsPlayerInstance.itsClearClip, itsPlayerInstance.itsClearVolume);
	}
	public static void PlayDeadend() {
		itsAudio.PlayOneShot(itsPlayerInstance.itsDeadendClip, itsPlayerInstance.itsDeadendVolume);
	}
	public static void PlayUndo() {
		itsAudio.PlayOneShot(itsPlayerInstance.itsUndoClip, itsPlayerInstance.itsUndoVolume);
	}
	public static void PlayRedo() {
		itsAudio.PlayOneShot(itsPlayerInstance.itsRedoClip, itsPlayerInstance.itsRedoVolume);
	}
}
