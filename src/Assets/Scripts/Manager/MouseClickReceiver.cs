/*
 * Relays pointer events on this object to the delegates given by SetDelegate, passing the button
 * as its enum value (Left 0, Right 1, Middle 2). Click, down, up and enter signals are dropped
 * while MouseClickDispatcher is inactive. Enter and exit still update the dispatcher's hover, so
 * the cursor is right once input is switched on.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseClickReceiver : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
	private Action<int> itsClickSignal;
	private Action<int> itsDownSignal;
	private Action<bool> itsEnterSignal;
	private Action<int> itsUpSignal;
	private int itsTargetType;


	/// <summary>
	/// Any of these delegates may be null, and that event is then ignored.
	/// </summary>
	public void SetDelegate(Action<int> theClickSignal, Action<int> theDownSignal, Action<bool> theEnterSignal, Action<int> theUpSignal) {
		itsClickSignal = theClickSignal;
		itsDownSignal = theDownSignal;
		itsEnterSignal = theEnterSignal;
		itsUpSignal = theUpSignal;
	}

	public void SetTargetType(int theType) {
		itsTargetType = theType;
		// This changes the cursor only if this receiver is the one being hovered.
		MouseClickDispatcher.RefreshCursor(this);
	}
	public int RefTargetType() {
		return itsTargetType;
	}

	public void OnPointerClick(PointerEventData theData) {
		if (MouseClickDispatcher.RefActive() && (itsClickSignal != null)) {
			itsClickSignal((int)theData.button);
		}
	}
	public void OnPointerDown(PointerEventData theData) {
		if (MouseClickDispatcher.RefActive() && (itsDownSignal != null)) {
			itsDownSignal((int)theData.button);
		}
	}
	public void OnPointerUp(PointerEventData theData) {
		if (MouseClickDispatcher.RefActive() && (itsUpSignal != null)) {
			itsUpSignal((int)theData.button);
		}
	}
	public void OnPointerEnter(PointerEventData theData) {
		MouseClickDispatcher.SetHover(this, true);
		if (MouseClickDispatcher.RefActive() && (itsEnterSignal != null)) {
			itsEnterSignal(true);
		}
	}
	public void OnPointerExit(PointerEventData theData) {
		MouseClickDispatcher.SetHover(this, false);
		if (MouseClickDispatcher.RefActive() && (itsEnterSignal != null)) {
			itsEnterSignal(false);
		}
	}
}
