/*
 * Polls the vertical wheel delta every frame and passes nonzero values to the delegate, but only
 * while MouseClickDispatcher is active and a delegate is set.
 */
using System;
using UnityEngine;

public class MouseWheelInput : MonoBehaviour {
	private Action<float> itsWheelSignal;


	private void Update() {
		float theValue = Input.mouseScrollDelta.y;
		if ((theValue != 0.0f) && MouseClickDispatcher.RefActive() && (itsWheelSignal != null)) {
			itsWheelSignal(theValue);
		}
	}

	public void SetDelegate(Action<float> theWheelSignal) {
		itsWheelSignal = theWheelSignal;
	}
}
