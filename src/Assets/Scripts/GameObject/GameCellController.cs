/*
 * Each cell has status -1 for empty or 0..2 for a piece, drawn with a sprite chosen from a shared
 * sheet by status plus a face offset. Static sweeps over a registry filled by Setup, after
 * SetupClass, change activity, visibility, clearing and face type for all cells at once. A move
 * takes two steps: SetTransition stages a pending status (-9 means none) and FixTransition commits
 * it. SetStatus writes a status directly and is ignored for inactive cells.
 */
using UnityEngine;

public class GameCellController : MonoBehaviour {
	private SpriteRenderer itsRenderer;
	
	private int itsLevel;
	private int itsStatus = -1; // -1 = clear, 0..2 = triangle, 
	private int itsNextStatus = -9;

	private bool itsActiveFlag = false;
	private bool itsVisibleFlag = false;


	private void Awake() {
		itsRenderer = this.GetComponent<SpriteRenderer>();
	}

	public static int GetLiveCount() {
		int theRet = 0;
		foreach (GameCellController thePtr in itsInstance) {
			if (0 <= thePtr.RefStatus()) {
				theRet++;
			}
		}
		return theRet;
	}

	/// <summary>
	/// 0 stages clearing the cell. Any positive value stages status+2 mod 3, so status 1 becomes 0.
	/// A negative value drops the staged status.
	/// </summary>
	public void SetTransition(int theValue) {
		if (0 <= theValue) {
			itsNextStatus = (theValue == 0) ? -1 : (itsStatus + 2) % 3;
		} else {
			itsNextStatus = -9;
		}
	}
	/// <summary>
	/// A kept piece is already visible, so only its sprite changes; a cleared cell is hidden. The
	/// staged value is reset to -9 after use.
	/// </summary>
	public void FixTransition() {
		itsStatus = itsNextStatus;
		if (0 <= itsStatus) {
			itsRenderer.sprite = itsSprite[itsStatus + itsFaceOffset];
		} else {
			itsRenderer.enabled = false;
		}
		itsNextStatus = -9;
	}
	public void SetStatus(int theValue) {
		if (itsActiveFlag) {
			if (theValue != itsStatus) {
				if (0 <= theValue) {
					itsRenderer.sprite = itsSprite[theValue + itsFaceOffset];
					// The renderer comes on only when an empty cell gains a piece while cells are
					// visible. During generation the cells are hidden, so SetVisible(true) shows
					// them later.
					if ((itsStatus < 0) && itsVisibleFlag) {
						itsRenderer.enabled = true;
					}
				} else {
					itsRenderer.enabled = false;
				}
				itsStatus = theValue;
			}
		}
	}
	public int RefStatus() {
		return itsStatus;
	}

	public static void SetVisible(bool theValue) {
		foreach (GameCellController thePtr in itsInstance) {
			thePtr.SetVisibleIn(theValue);
		}
	}
	public void SetVisibleIn(bool theValue) {
		if (itsActiveFlag) {
			if (theValue && (0 <= itsStatus)) {
				itsRenderer.enabled = true;
			} else {
				itsRenderer.enabled = false;
			}
			itsVisibleFlag = theValue;
		}
	}

	public static void SetActive(int theLevel) {
		foreach (GameCellController thePtr in itsInstance) {
			thePtr.SetActiveIn(theLevel);
		}
	}
	/// <summary>
	/// Cells whose level exceeds the board size are turned off and emptied, so they never count as
	/// live pieces.
	/// </summary>
	private void SetActiveIn(int theLevel) {
		itsActiveFlag = itsLevel <= theLevel;
		if (!itsActiveFlag) {
			itsVisibleFlag = false;
			itsRenderer.enabled = false;
			itsStatus = -1;
		}
	}

	public static void ClearAll() {
		foreach (GameCellController thePtr in itsInstance) {
			thePtr.ClearAllIn();
		}
	}
	private void ClearAllIn() {
		if (0 <= itsStatus) {
			itsRenderer.enabled = false;
			itsStatus = -1;
		}
	}

	public bool RefActive() {
		return itsActiveFlag;
	}

	public int RefLevel() {
		return itsLevel;
	}

	private static readonly string itsPrefsKey = "UserPrefs_CellFace";
	private static Sprite[] itsSprite;
	private static int itsFaceType;
	private static int itsFaceOffset;
	public static void SetFaceType(int theValue) {
		// There are four face types with three sprites each, so type 2 uses sprites 6..8. Choosing
		// the current type does nothing, and a new type is saved to PlayerPrefs.
		if ((0 <= theValue) && (theValue < 4) && (theValue != itsFaceType)) {
			itsFaceType = theValue;
			itsFaceOffset = itsFaceType * 3;
			foreach (GameCellController thePtr in itsInstance) {
				thePtr.SetFaceTypeIn();
			}
			PlayerPrefs.SetInt(itsPrefsKey, itsFaceType);
		}
	}
	private void SetFaceTypeIn() {
		if (0 <= itsStatus) {
			itsRenderer.sprite = itsSprite[itsStatus + itsFaceOffset];
		}
	}
	public static int RefFaceType() {
		return itsFaceType;
	}

	public void Setup(int theLevel) {
		itsInstance[itsInstanceCount++] = this;
		itsLevel = theLevel;
		itsRenderer.sprite = itsSprite[0];
	}

	private static GameCellController[] itsInstance;
	private static int itsInstanceCount;
	public static void SetupClass(int theSize) {
		itsInstance = new GameCellController[theSize];
		itsInstanceCount = 0;
		itsSprite = GameSpriteProvider.GetCell();
		itsFaceType = PlayerPrefs.GetInt(itsPrefsKey, 0);
		// A stored face type outside 0..3 falls back to 0, which keeps sprite indices inside the
		// sheet.
		if ((itsFaceType < 0) || (4 <= itsFaceType)) {
			itsFaceType = 0;
		}
		itsFaceOffset = itsFaceType * 3;
	}
}
