/*
 * Builds a 7x7 board of cells and the 84 borders between neighbours, then runs rounds on it.
 * Starting a round activates a centred square of 3, 5 or 7 cells, scales it to fill the board
 * area, and generates a puzzle backwards from one random piece. Each committed move arrives
 * through the border step callback and is pushed onto an undo stack as seven packed row integers.
 * A check follows for a win (one piece left) or a dead end (no merge possible). Undo, redo and the
 * mouse wheel restore snapshots, while a click guard object blocks input during these sequences.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameFieldController : MonoBehaviour {
	[SerializeField] private GameObject itsClickGuard = default;
	[SerializeField] private DeadendAction itsDeadendAction = default;

	[SerializeField] private UiButtonSwitcher itsStartButton = default;
	[SerializeField] private UiButtonSwitcher itsUndoAllButton = default;
	[SerializeField] private UiButtonSwitcher itsUndoButton = default;
	[SerializeField] private UiButtonSwitcher itsRedoButton = default;
	[SerializeField] private UiButtonSwitcher itsRedoAllButton = default;


	private void Awake() {
		// MakeField must run first, because it calls both controllers' SetupClass, which every
		// later static sweep relies on.
		MakeField();
		this.GetComponent<MouseWheelInput>().SetDelegate(MouseWheel);
		itsNextLevel = Mathf.Clamp(PlayerPrefs.GetInt(itsPrefsKey, 0), 0, 2);
	}

	private readonly GameCellController[] itsGameCell = new GameCellController[49];
	/// <summary>
	/// 49 cells make the 7x7 grid, and 84 borders are 6x7 horizontal pairs plus 7x6 vertical pairs.
	/// </summary>
	private readonly CellBorderController[] itsCellBorder = new CellBorderController[84];

	private Transform itsCellHub;
	private Transform itsBorderHub;

	private void MakeField() {
		Transform theOriginTf = this.transform;
		itsCellHub = theOriginTf.Find("GameCells");
		itsBorderHub = theOriginTf.Find("CellBorders");
		
		Transform theInstTf = itsCellHub.Find("GameCell");
		GameObject theCellBase = theInstTf.gameObject;
		string theNameBase = theCellBase.name + "_";
		GameCellController.SetupClass(49);
		// This is indexed by distance from the centre (0..3): the 3x3 core gets level 3, the next
		// ring 5 and the outer ring 7. So SetActive(size) enables exactly a size-by-size square;
		// size 5 enables distances up to 2.
		int[] theLevel = new int[]{ 3, 3, 5, 7 };
		for (int I = 0; I < 49; I++) {
			int theSX = I % 7;
			int theSY = I / 7;
			// Cells are centred on the hub, so cell (0,0) sits at (-3,-3). The template is
			// destroyed once all clones exist.
			GameObject theInst = GameObject.Instantiate(theCellBase, itsCellHub);
			int theX = theSX - 3;
			int theY = theSY - 3;
			Vector3 thePos = Vector3.zero;
			thePos.x = theX;
			thePos.y = theY;
			theInst.transform.localPosition = thePos;
			theInst.name = theNameBase + theSX.ToString() + theSY.ToString();
			itsGameCell[I] = theInst.GetComponent<GameCellController>();
			itsGameCell[I].Setup(theLevel[Mathf.Max(Mathf.Abs(theX), Mathf.Abs(theY))]);
		}
		GameObject.Destroy(theCellBase);
		
		theInstTf = itsBorderHub.Find("CellBorder");
		GameObject theBorderBase = theInstTf.gameObject;
		string theBorderBaseName = theBorderBase.name + "_";
		CellBorderController.SetupClass(84, BorderStep);
		// Horizontal pairs: 6 per row over 7 rows, with the border placed halfway between the
		// cells and direction 1.
		for (int I = 0; I < 42; I++) {
			int theSX = I % 6;
			int theSY = I / 6;
			GameObject theInst = GameObject.Instantiate(theBorderBase, itsBorderHub);
			int theX = theSX - 3;
			int theY = theSY - 3;
			Vector3 thePos = Vector3.zero;
			thePos.x = theX + 0.5f;
			thePos.y = theY;
			theInst.transform.localPosition = thePos;
			theInst.name = theBorderBaseName + theSX.ToString() + theSY.ToString() + "a";
			itsCellBorder[I] = theInst.GetComponent<CellBorderController>();

			GameCellController theLink1 = itsGameCell[theSY * 7 + theSX];
			GameCellController theLink2 = itsGameCell[theSY * 7 + theSX + 1];
			itsCellBorder[I].Setup(theLink1, theLink2, 1);
		}
		// Vertical pairs: 7 per row over rows 0..5, each linked to the cell one row up, with
		// direction 0.
		for (int I = 0; I < 42; I++) {
			int theSX = I % 7;
			int theSY = I / 7;
			GameObject theInst = GameObject.Instantiate(theBorderBase, itsBorderHub);
			int theX = theSX - 3;
			int theY = theSY - 3;
			Vector3 thePos = Vector3.zero;
			thePos.x = theX;
			thePos.y = theY + 0.5f;
			theInst.transform.localPosition = thePos;
			theInst.name = theBorderBaseName + theSX.ToString() + theSY.ToString() + "b";
			itsCellBorder[I + 42] = theInst.GetComponent<CellBorderController>();

			GameCellController theLink1 = itsGameCell[theSY * 7 + theSX];
			GameCellController theLink2 = itsGameCell[(theSY + 1) * 7 + theSX];
			itsCellBorder[I + 42].Setup(theLink1, theLink2, 0);
		}
		GameObject.Destroy(theBorderBase);
	}

	/// <summary>
	/// This starts at 2 (size 7, scale 1) to match the unscaled build, so a first round at level 2
	/// skips rescaling.
	/// </summary>
	private int itsGameLevel = 2;
	private readonly UndoStack<(int, int, int, int, int, int, int)> itsUndoStack = new UndoStack<(int, int, int, int, int, int, int)>(50);
	private readonly string itsPrefsKey = "UserPrefs_GameLevel";
	private int itsNextLevel;

	public void OpenField() {
		StartCoroutine(GameStartSequence(true));
	}
	/// <summary>
	/// Level -1 deactivates every cell and border, because all levels are at least 3.
	/// </summary>
	public void CloseField() {
		itsDeadendAction.HideDeadend();
		itsStartButton.SetInteractable(false);
		GameCellController.SetActive(-1);
		CellBorderController.SetActive(-1);
		itsUndoStack.ResetStack();
		itsUndoAllButton.SetInteractable(false);
		itsUndoButton.SetInteractable(false);
		itsRedoButton.SetInteractable(false);
		itsRedoAllButton.SetInteractable(false);
	}

	public void CommandStart() {
		itsStartButton.SetInteractable(false);
		StartCoroutine(GameStartSequence(false));
	}
	private IEnumerator GameStartSequence(bool theInitFlag) {
		// Levels 0, 1 and 2 map to sizes 3, 5 and 7.
		int theSize = 3 + itsNextLevel * 2;
		if (!theInitFlag) {
			itsDeadendAction.HideDeadend();
			GameCellController.SetActive(-1);
			CellBorderController.SetActive(-1);
			yield return new WaitForSeconds(0.1f);
		}

		GameCellController.SetActive(theSize);
		CellBorderController.SetActive(theSize);
		if (itsNextLevel != itsGameLevel) {
			// Scaling by 7/size stretches a smaller square to the full board; size 3 gives about
			// 2.33.
			itsCellHub.localScale = new Vector3(7.0f / theSize, 7.0f / theSize, 1.0f);
			itsBorderHub.localScale = new Vector3(7.0f / theSize, 7.0f / theSize, 1.0f);
			itsGameLevel = itsNextLevel;
		}
		NewGame();
		AudioClipPlayer.PlayStart();
		itsUndoStack.ResetStack();
		// The stack is reset with the fresh puzzle as its first snapshot, so undo-all returns to
		// the starting layout.
		itsUndoStack.AddNextData(MakeSaveData());
		SetNavButtons();

		yield return new WaitForSeconds(0.1f);
		// Borders are refreshed after the short wait so the new layout is settled before moves are
		// offered.
		CellBorderController.RefreshLink();
		itsStartButton.SetInteractable(true);
	}
	private void NewGame() {
		// With 84 entries the table can hold either up to 49 cell indices or all 84 border
		// indices, and it is reused for both.
		int[] theSelectTable = new int[7 * 6 * 2];
		int theSelectCount;
		int SelectIndex() {
			return theSelectTable[UnityEngine.Random.Range(0, theSelectCount)];
		}
		GameCellController.SetVisible(false);
		theSelectCount = 0;
		for (int I = 0; I < 49; I++) {
			if (itsGameCell[I].RefActive()) {
				theSelectTable[theSelectCount++] = I;
			}
		}
		itsGameCell[SelectIndex()].SetStatus(UnityEngine.Random.Range(0, 3));
		// Up to 50 times, a random border with exactly one filled side gets MakeApply, the inverse
		// of a merge. Replaying those merges in reverse order therefore leads back to the single
		// starting piece. On a 3x3 board, the loop stops after 8 applications, when all cells are
		// full.
		for (int J = 0; J < 50; J++) {
			theSelectCount = 0;
			for (int I = 0; I < 84; I++) {
				if (itsCellBorder[I].MakeTest()) {
					theSelectTable[theSelectCount++] = I;
				}
			}
			if (theSelectCount <= 0) {
				break;
			}
			itsCellBorder[SelectIndex()].MakeApply();
		}
		GameCellController.SetVisible(true);
	}

	private void BorderStep() {
		AudioClipPlayer.PlayCell();
		itsUndoStack.AddNextData(MakeSaveData());
		SetNavButtons();
		TestStep();
	}
	/// <summary>
	/// No merge left means the round is over: one live piece is a clear, and anything more is a
	/// dead end. The guard blocks input until that sequence releases it.
	/// </summary>
	private void TestStep() {
		if (!CellBorderController.RefreshLink()) {
			itsClickGuard.SetActive(true);
			if (GameCellController.GetLiveCount() == 1) {
				StartCoroutine(ClearSequence());
			} else {
				StartCoroutine(DeadendSequence());
			}
		}
	}
	private IEnumerator ClearSequence() {
		yield return new WaitForSeconds(0.5f);
		AudioClipPlayer.PlayClear();
		GameCellController.ClearAll();
		yield return new WaitForSeconds(0.5f);
		itsClickGuard.SetActive(false);
	}
	private IEnumerator DeadendSequence() {
		itsDeadendAction.ShowDeadend();
		yield return new WaitForSeconds(0.25f);
		AudioClipPlayer.PlayDeadend();
		yield return new WaitForSeconds(0.25f);
		itsClickGuard.SetActive(false);
	}

	public void CommandUndo() {
		itsClickGuard.SetActive(true);
		StartCoroutine(UndoSequence());
	}
	/// <summary>
	/// Undo only refreshes the borders and skips the win or dead-end check that redo runs through
	/// TestStep.
	/// </summary>
	private IEnumerator UndoSequence() {
		AudioClipPlayer.PlayUndo();
		itsDeadendAction.HideDeadend();
		itsUndoStack.MoveToPrev();
		RestoreSaveData(itsUndoStack.GetCurrentData());
		SetNavButtons();
		CellBorderController.RefreshLink();
		yield return null;
		itsClickGuard.SetActive(false);
	}

	public void CommandUndoAll() {
		itsClickGuard.SetActive(true);
		StartCoroutine(UndoAllSequence());
	}
	private IEnumerator UndoAllSequence() {
		AudioClipPlayer.PlayUndo();
		itsDeadendAction.HideDeadend();
		itsUndoStack.MoveToTop();
		RestoreSaveData(itsUndoStack.GetCurrentData());
		SetNavButtons();
		CellBorderController.RefreshLink();
		yield return new WaitForSeconds(0.1f);
		AudioClipPlayer.PlayUndo();
		yield return null;
		itsClickGuard.SetActive(false);
	}

	public void CommandRedo() {
		itsClickGuard.SetActive(true);
		StartCoroutine(RedoSequence());
	}
	private IEnumerator RedoSequence() {
		AudioClipPlayer.PlayRedo();
		itsUndoStack.MoveToNext();
		RestoreSaveData(itsUndoStack.GetCurrentData());
		SetNavButtons();
		TestStep();
		yield return null;
		itsClickGuard.SetActive(false);
	}

	public void CommandRedoAll() {
		itsClickGuard.SetActive(true);
		StartCoroutine(RedoAllSequence());
	}
	private IEnumerator RedoAllSequence() {
		AudioClipPlayer.PlayRedo();
		itsUndoStack.MoveToEnd();
		RestoreSaveData(itsUndoStack.GetCurrentData());
		SetNavButtons();
		TestStep();
		yield return new WaitForSeconds(0.1f);
		AudioClipPlayer.PlayRedo();
		yield return null;
		itsClickGuard.SetActive(false);
	}

	private void MouseWheel(float theValue) {
		if (itsClickGuard.activeSelf) {
			return;
		}
		(bool theTop, bool theEnd) = itsUndoStack.GetTopEnd();
		// A value of zero or less counts as undo. Each direction is ignored at the matching end of
		// the stack.
		if (0.0f < theValue) {
			if (!theEnd) {
				this.CommandRedo();
			}
		} else {
			if (!theTop) {
				this.CommandUndo();
			}
		}
	}

	private void SetNavButtons() {
		(bool theTop, bool theEnd) = itsUndoStack.GetTopEnd();
		itsUndoAllButton.SetInteractable(!theTop);
		itsUndoButton.SetInteractable(!theTop);
		itsRedoButton.SetInteractable(!theEnd);
		itsRedoAllButton.SetInteractable(!theEnd);
	}
	private (int, int, int, int, int, int, int) MakeSaveData() {
		// Each row is packed as seven decimal digits of status+1, with the first cell most
		// significant. Statuses -1,0,2,-1,-1,1,-1 pack as 0130020, which is 130020.
		int MakeSaveDataLine(int theOffset) {
			int theRet = 0;
			for (int theIndex = 0; theIndex < 7; theIndex++) {
				theRet *= 10;
				theRet += itsGameCell[theOffset + theIndex].RefStatus() + 1;
			}
			return theRet;
		}
		return (
			MakeSaveDataLine(0),
			MakeSaveDataLine(7),
			MakeSaveDataLine(14),
			MakeSaveDataLine(21),
			MakeSaveDataLine(28),
			MakeSaveDataLine(35),
			MakeSaveDataLine(42)
		);
	}
	private void RestoreSaveData((int, int, int, int, int, int, int) theData) {
		// Digits are peeled from the lowest, so cell 6 is filled first. SetStatus skips inactive
		// cells, so only the current square changes.
		void RestoreSaveDataLine(int theLineData, int theOffset) {
			int theLine = theLineData;
			for (int theIndex = 0; theIndex < 7; theIndex++) {
				itsGameCell[theOffset + (6 - theIndex)].SetStatus((theLine % 10) - 1);
				theLine /= 10;
			}
		}
		RestoreSaveDataLine(theData.Item1, 0);
		RestoreSaveDataLine(theData.Item2, 7);
		RestoreSaveDataLine(theData.Item3, 14);
		RestoreSaveDataLine(theData.Item4, 21);
		RestoreSaveDataLine(theData.Item5, 28);
		RestoreSaveDataLine(theData.Item6, 35);
		RestoreSaveDataLine(theData.Item7, 42);
	}

	/// <summary>
	/// The new level takes effect at the next start and is saved to PlayerPrefs.
	/// </summary>
	public void SetNextLevel(int theValue) {
		if ((0 <= theValue) && (theValue <= 2)) {
			itsNextLevel = theValue;
			PlayerPrefs.SetInt(itsPrefsKey, itsNextLevel);
		}
	}
	public int RefNextLevel() {
		return itsNextLevel;
	}
}
