/*
 * Picks the cursor from shared static state: texture 0 while input is inactive or nothing is
 * hovered, otherwise the texture indexed by the hovered receiver's target type. Receivers report
 * enter and exit through SetHover, and type changes through RefreshCursor.
 */
using UnityEngine;

public class MouseClickDispatcher : MonoBehaviour {
	[SerializeField] private Texture2D[] itsCursorTexture = default;


	private void Awake() {
		itsInstance = this;
		itsActiveFlag = false;
		itsHoverReceiver = null;
		SetCursor();
	}

	public void SetActive(bool theValue) {
		itsActiveFlag = theValue;
		SetCursor();
	}

	private static MouseClickDispatcher itsInstance;
	private static bool itsActiveFlag;
	private static MouseClickReceiver itsHoverReceiver;
	public static bool RefActive() {
		return itsActiveFlag;
	}
	public static void SetHover(MouseClickReceiver theReceiver, bool theValue) {
		if (theValue) {
			itsHoverReceiver = theReceiver;
		} else if (itsHoverReceiver == theReceiver) {
			itsHoverReceiver = null;
		}
		SetCursor();
	}
	public static void RefreshCursor(MouseClickReceiver theReceiver) {
		if (theReceiver == itsHoverReceiver) {
			SetCursor();
		}
	}
	private static void SetCursor() {
		int theType = 0;
		if (itsActiveFlag && (itsHoverReceiver != null)) {
			theType = itsHoverReceiver.RefTargetType();
		}
		Cursor.SetCursor(itsInstance.itsCursorTexture[theType], Vector2.zero, CursorMode.Auto);
	}
}
