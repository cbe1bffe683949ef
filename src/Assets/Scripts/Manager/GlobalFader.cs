/*
 * Drives a full-screen Image as a fade overlay through static calls on the one instance registered
 * in Awake, so that Awake must run before any FadeIn or FadeOut. Awake makes the screen opaque
 * black, and Start fades it clear with the time and action stored earlier by SetStartAction. Each
 * fade is a coroutine that lerps the colour once a frame and runs its action when it finishes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GlobalFader : MonoBehaviour {
	private Image itsImage;


	private void Awake() {
		itsInstance = this;
		itsImage = this.GetComponent<Image>();
		itsImage.color = Color.black;
		itsImage.enabled = true;
	}
	private void Start() {
		Action theAction = itsStartAction;
		// The action is cleared here so that a later fader's Start does not run the same action
		// again.
		itsStartAction = null;
		FadeIn(itsStartTime, theAction);
	}

	private IEnumerator FadeSequence(Color theColor, float theTime, Action theAction) {
		Color theFrom = itsImage.color;
		itsImage.enabled = true;
		for (float theElapsed = 0.0f; theElapsed < theTime; theElapsed += Time.deltaTime) {
			itsImage.color = Color.Lerp(theFrom, theColor, theElapsed / theTime);
			yield return null;
		}
		itsImage.color = theColor;
		itsImage.enabled = (0.0f < theColor.a);
		if (theAction != null) {
			theAction();
		}
	}

	private static GlobalFader itsInstance;
	private static float itsStartTime;
	private static Action itsStartAction;
	public static void SetStartAction(float theTime, Action theAction) {
		itsStartTime = theTime;
		itsStartAction = theAction;
	}
	public static void FadeOut(float theTime, Action theAction) {
		FadeOut(theTime, Color.black, theAction);
	}
	public static void FadeOut(float theTime, Color theColor, Action theAction) {
		itsInstance.StartCoroutine(itsInstance.FadeSequence(theColor, theTime, theAction));
	}
	public static void FadeIn(float theTime, Action theAction) {
		Color theColor = itsInstance.itsImage.color;
		theColor.a = 0.0f;
		itsInstance.StartCoroutine(itsInstance.FadeSequence(theColor, theTime, theAction));
	}
}
