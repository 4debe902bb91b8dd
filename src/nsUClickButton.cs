/*
 * Passes Unity EventSystem pointer events on this object (click, down, enter, exit, up) to
 * optional delegates. Each event is gated by its own bool flag, and all flags start false, so a
 * caller must set Click = true before clickCallBack will run. When a gate is open both the
 * no-argument and the int callback run, the no-argument one first, and the int callback receives
 * Parameter.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GALVETIX {
	public class nsUClickButton : MonoBehaviour, 
		IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler {
		private bool click = false;
		private bool down = false;
		private bool enter = false;
		private bool exit = false;
		private bool up = false;

		public VoidNoParameter clickCallBack;
		public VoidParameterInt1 clickParameterCallback;

		public VoidNoParameter downCallBack;
		public VoidParameterInt1 downParameterCallback;

		public VoidNoParameter enterCallBack;
		public VoidParameterInt1 enterParameterCallback;

		public VoidNoParameter exitCallBack;
		public VoidParameterInt1 exitParameterCallback;

		public VoidNoParameter upCallBack;
		public VoidParameterInt1 upParameterCallback;

		public bool Click { get { return click; } set { click = value; } }
		public bool Down { get { return down; } set { down = value; } }
		public bool Enter { get { return enter; } set { enter = value; } }
		public bool Exit { get { return exit; } set { exit = value; } }
		public bool Up { get { return up; } set { up = value; } }

		/// <summary>
		/// Value handed to every int callback; zero until set.
		/// </summary>
		private int parameter;
		public int Parameter { get { return parameter; } set { parameter = value; } }

		public void OnPointerClick (PointerEventData _eventData) {
			if (click) {
				// The int callback check is a separate if, not an else, so both delegates run when
				// both are set.
				if (clickCallBack != null) {
					clickCallBack ();
				} if (clickParameterCallback != null) {
					clickParameterCallback (parameter);
				}
			}
		}

		public void OnPointerDown (PointerEventData _eventData) {
			if (down) {
				if (downCallBack != null) {
					downCallBack ();
				} if (downParameterCallback != null) {
					downParameterCallback (parameter);
				}
			}
		}

		public void OnPointerEnter (PointerEventData _eventData) {
			if (enter) {
				if (enterCallBack != null) {
					enterCallBack ();
				} if (enterParameterCallback != null) {
					enterParameterCallback (parameter);
				}
			}
		}

		public void OnPointerExit (PointerEventData _eventData) {
			if (exit) {
				if (exitCallBack != null) {
					exitCallBack ();
				} if (exitParameterCallback != null) {
					exitParameterCallback (parameter);
				}
			}
		}

		public void OnPointerUp (PointerEventData _eventData) {
			if (up) {
				if (upCallBack != null) {
					upCallBack ();
				} if (upParameterCallback != null) {
					upParameterCallback (parameter);
				}
			}
		}
	}
}
