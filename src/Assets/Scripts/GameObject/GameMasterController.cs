/*
 * Drives the app's start and end. After the global fader's 0.5 s opening it waits a frame, opens
 * the game field, and 0.1 s later enables the top buttons and click dispatcher. Quitting reverses
 * this: input goes off, the field closes, the screen fades out, and the application quits. In the
 * editor it prints a marker instead of quitting.
 */
using System.Collections;
using UnityEngine;

public class GameMasterController : MonoBehaviour {
	[SerializeField] private GameFieldController itsGameField = default;
	[SerializeField] private UiButtonSwitcher itsQuitButton = default;
	[SerializeField] private UiButtonSwitcher itsHelpButton = default;
	[SerializeField] private UiButtonSwitcher itsSettingButton = default;
	[SerializeField] private UiButtonSwitcher itsAudioButton = default;
	[SerializeField] private UiButtonSwitcher itsWinSizeButton = default;


	private void Awake() {
		GlobalFader.SetStartAction(0.5f, () => {
			StartCoroutine(OpeningSequence());
		});
	}
	private IEnumerator OpeningSequence() {
		yield return null;
		itsGameField.OpenField();
		yield return new WaitForSeconds(0.1f);
		itsQuitButton.SetInteractable(true);
		itsHelpButton.SetInteractable(true);
		itsSettingButton.SetInteractable(true);
		itsAudioButton.SetInteractable(true);
		itsWinSizeButton.SetInteractable(true);
		this.GetComponent<MouseClickDispatcher>().SetActive(true);
	}

	public void CommandQuit() {
		// Input is disabled first so that no command can start while the field is closing.
		this.GetComponent<MouseClickDispatcher>().SetActive(false);
		itsQuitButton.SetInteractable(false);
		itsHelpButton.SetInteractable(false);
		itsSettingButton.SetInteractable(false);
		itsAudioButton.SetInteractable(false);
		itsWinSizeButton.SetInteractable(false);
		StartCoroutine(QuitSequence1());
	}
	private IEnumerator QuitSequence1() {
		yield return new WaitForSeconds(0.1f);
		itsGameField.CloseField();
		yield return new WaitForSeconds(0.4f);
		GlobalFader.FadeOut(0.5f, () => {
			StartCoroutine(QuitSequence2());
		});
	}
	private IEnumerator QuitSequence2() {
		yield return new WaitForSeconds(0.1f);

		if (Application.isEditor) {
			print("QUIT");
		} else {
			Application.Quit();
		}
	}
}
