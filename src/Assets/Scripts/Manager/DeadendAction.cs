/*
 * Blinks a UI image while a dead end is shown: each cycle waits 0.2 s with the image off, then
 * shows it for 0.3 s. Hiding lets the current cycle finish with the image off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DeadendAction : MonoBehaviour {
	private Image itsImage;
	private bool itsDisplayFlag;
	private bool itsRunningFlag;


	private void Awake() {
		itsImage = this.GetComponent<Image>();
	}

	public void ShowDeadend() {
		if (!itsDisplayFlag) {
			itsDisplayFlag = true;
			// The running flag prevents a second loop when Show follows Hide before the first loop
			// has ended; that loop simply keeps going.
			if (!itsRunningFlag) {
				itsRunningFlag = true;
				StartCoroutine(DisplaySequence());
			}
		}
	}

	public void HideDeadend() {
		if (itsDisplayFlag) {
			itsDisplayFlag = false;
		}
	}

	private IEnumerator DisplaySequence() {
		while (itsDisplayFlag) {
			yield return new WaitForSeconds(0.2f);
			itsImage.enabled = true;
			yield return new WaitForSeconds(0.3f);
			itsImage.enabled = false;
		}
		itsRunningFlag = false;
	}
}
