/*
 * Each border sits between two neighbouring cells and lets the player merge them by hovering and
 * then clicking. SetupClass must run before any Setup, because Setup writes into the static
 * registry that SetActive and RefreshLink sweep. RefreshLink decides, for each border, whether
 * both linked cells hold different pieces, and which side keeps its piece. Hovering previews the
 * result on both cells, and a click commits it and fires the shared step callback. MakeTest and
 * MakeApply serve puzzle generation: they grow a piece from a filled cell into an empty neighbour.
 */
using UnityEngine;

public class CellBorderController : MonoBehaviour {
	private PolygonCollider2D itsCollider;
	private MouseClickReceiver itsReceiver;
	private GameCellController itsLink1;
	private GameCellController itsLink2;
	private int itsDirection;

	private int itsLevel;
	private int itsWinner = -1;

	private bool itsActiveFlag = false;
	private bool itsLinkFlag = false;
	private bool itsTargetFlag = false;


	private void Awake() {
		itsCollider = this.GetComponent<PolygonCollider2D>();
		itsReceiver = this.GetComponent<MouseClickReceiver>();
		itsReceiver.SetDelegate(BorderClicked, null, BorderEnter, null);
	}
	/// <summary>
	/// Commits only when the hover has staged a preview, so FixTransition on both cells copies real
	/// pending statuses before the step callback reacts to the new board.
	/// </summary>
	private void BorderClicked(int theButton) {
		if (itsActiveFlag) {
			if (itsLinkFlag) {
				if (itsTargetFlag) {
					itsLink1.FixTransition();
					itsLink2.FixTransition();
					itsStepSignal();
				}
			}
		}
	}
	/// <summary>
	/// Entering stages the move: the losing cell gets transition 0 (cleared) and the kept cell gets
	/// 1 (status rotated by 2 mod 3). Leaving drops both staged values.
	/// </summary>
	private void BorderEnter(bool theValue) {
		if (itsActiveFlag) {
			if (itsLinkFlag) {
				itsTargetFlag = theValue;
				if (theValue) {
					if (itsWinner == 0) {
						itsLink1.SetTransition(1);
						itsLink2.SetTransition(0);
					} else {
						itsLink1.SetTransition(0);
						itsLink2.SetTransition(1);
					}
				} else {
					itsLink1.SetTransition(-1);
					itsLink2.SetTransition(-1);
				}
			}
		}
	}

	public static bool RefreshLink() {
		bool theRet = false;
		foreach (CellBorderController thePtr in itsInstance) {
			if (thePtr.RefreshLinkIn()) {
				theRet = true;
			}
		}
		return theRet;
	}
	/// <summary>
	/// Reports whether a legal merge exists across this border. RefreshLink ORs these results, so
	/// false from it means no move is left anywhere.
	/// </summary>
	private bool RefreshLinkIn() {
		int theStatus1 = itsLink1.RefStatus();
		int theStatus2 = itsLink2.RefStatus();
		itsLinkFlag = itsActiveFlag & (0 <= theStatus1) & (0 <= theStatus2) & (theStatus1 != theStatus2);
		if (itsLinkFlag) {
			// The statuses differ, so this is 0 or 1. Statuses 0 and 1 give (1-0+3)%3-1 = 0, so
			// link1 keeps a piece; 0 and 2 give (2+3)%3-1 = 1, so link2 keeps it.
			itsWinner = (theStatus2 - theStatus1 + 3) % 3 - 1;
			// Target types 3..6 combine the winning side and the direction: winner 0 on direction
			// 1 gives 3+2+1 = 6. Type 0 means no target.
			itsReceiver.SetTargetType(3 + (1 - itsWinner) * 2 + itsDirection);
		} else {
			itsWinner = -1;
			itsReceiver.SetTargetType(0);
			itsTargetFlag = false;
		}
		return itsLinkFlag;
	}

	public bool MakeTest() {
		return itsActiveFlag & ((0 <= itsLink1.RefStatus()) ^ (0 <= itsLink2.RefStatus()));
	}
	/// <summary>
	/// Reverses a merge exactly. With link1 empty and link2 at s, the result is link1 = s+2 and
	/// link2 = s+1 (mod 3). These give winner (1+3)%3... = 1, and hovering then clears link1 and
	/// sets link2 back to (s+1+2)%3 = s.
	/// </summary>
	public void MakeApply() {
		int theStatus1 = itsLink1.RefStatus();
		int theStatus2 = itsLink2.RefStatus();
		if (theStatus1 < 0) {
			itsLink1.SetStatus((theStatus2 + 2) % 3);
			itsLink2.SetStatus((theStatus2 + 1) % 3);
		} else if (theStatus2 < 0) {
			itsLink1.SetStatus((theStatus1 + 1) % 3);
			itsLink2.SetStatus((theStatus1 + 2) % 3);
		}
	}

	public static void SetActive(int theLevel) {
		foreach (CellBorderController thePtr in itsInstance) {
			thePtr.SetActiveIn(theLevel);
		}
	}
	/// <summary>
	/// A border belongs to a board size when its level fits, and deactivating also drops any link,
	/// preview or winner state.
	/// </summary>
	private void SetActiveIn(int theLevel) {
		itsActiveFlag = itsLevel <= theLevel;
		itsCollider.enabled = itsActiveFlag;
		if (!itsActiveFlag) {
			itsReceiver.SetTargetType(0);
			itsLinkFlag = false;
			itsTargetFlag = false;
			itsWinner = -1;
		}
	}

	public void Setup(GameCellController theLink1, GameCellController theLink2, int theDirection) {
		itsInstance[itsInstanceCount++] = this;
		itsLink1 = theLink1;
		itsLink2 = theLink2;
		itsDirection = theDirection;
		// Taking the larger level means the border is active only when both of its cells are.
		itsLevel = Mathf.Max(theLink1.RefLevel(), theLink2.RefLevel());
	}

	private static CellBorderController[] itsInstance;
	private static int itsInstanceCount;
	private static System.Action itsStepSignal;
	public static void SetupClass(int theSize, System.Action theStepSignal) {
		itsInstance = new CellBorderController[theSize];
		itsInstanceCount = 0;
		itsStepSignal = theStepSignal;
	}
}
