/*
 * Tracks, once per frame in LateUpdate, which 2D collider is under the mouse, and turns
 * left-button, right-button and hover activity into callback calls. LeftProcess and RightProcess
 * each run a small state machine: Normal, then picking on the press frame, then stay while held
 * over the same object. Any frame where they return false ends the press: LateUpdate fires the
 * drop callback for the last picked object and resets that side. OverProcess then updates the
 * hovered object and raises over or move callbacks. All three get their object from CheckPicking,
 * so its nothing callback can fire several times in one frame.
 */
using System;

using UnityEngine;

namespace GALVETIX
{
	public class nsPicking : nsMonoSingleton<nsPicking>
	{
	    /// <summary>
	    /// Hover phase: Over while resting on one object, Move once the hovered object changes
	    /// after an Over or Move.
	    /// </summary>
	    enum kMouseOverState
	    {
	        Normal,
	        Over,
	        Move,
	    }
	    private kMouseOverState mouseOverState = kMouseOverState.Normal;

	    private Vector3 prevMousePos = Vector3.zero;    //프레임 이전의 마우스 포지션
	    private Vector3 curMousePos = Vector3.zero;     //프레임 이후의 마우스 포지션

		private nsPicking () {
		}

		////////////////////////////////////////////////////////////////////////////////	pub level
		public PickingCallback mousePickNothingCallback;
	    /// <summary>
	    /// Like the other callbacks, this receives the object, an accumulated time in seconds and
	    /// this frame's mouse position, and is skipped when null. It fires from LateUpdate on every
	    /// frame the mouse has not moved while something is hovered.
	    /// </summary>
	    public PickingCallback mouseNormalCallback;
	    public PickingCallback mouseOverCallback;
	    public PickingCallback mouseMoveCallback;

	    /// <summary>
	    /// leftPickingCallback must be set for a left press to be tracked; without it
	    /// prevLeftPickingObject stays null, the press is reset on the same frame, and no stay or
	    /// drop follows.
	    /// </summary>
	    public PickingCallback leftPickingCallback;
	    public PickingCallback leftStayCallback;
	    public PickingCallback leftDropCallback;
	    
	    public PickingCallback rightPickingCallback;
	    public PickingCallback rightStayCallback;
	    public PickingCallback rightDropCallback;

		/// <summary>
		/// Object under the mouse as of the last OverProcess run, or null.
		/// </summary>
		public GameObject CurMouseOverObject {	get { return curMouseOverObject; }}

		enum kPickingState
		{
			Normal,
			LPicking,
			LStay,
			LDrop,

			RPicking,
			RStay,
			RDrop,
		}

	    #region LeftPickingProcess
	    /// <summary>
	    /// Press state for the left button; prevLeftPickingObject is what LateUpdate reports as
	    /// dropped when a press ends with a false return.
	    /// </summary>
	    private kPickingState leftPickingState = kPickingState.Normal;

	    private GameObject prevLeftPickingObject = null;
	    private GameObject curLeftPickingObject = null;

	    /// <summary>
	    /// Seconds of the current press, starting with the press frame's deltaTime;
	    /// ResetLeftProcess sets it back to zero.
	    /// </summary>
	    private float leftPickingTime = 0.0f;
	    #endregion
	    #region RightPickingProcess
	    private kPickingState rightPickingState = kPickingState.Normal;

	    private GameObject prevRightPickingObject = null;
	    private GameObject curRightPickingObject = null;

	    private float rightPickingTime = 0.0f;
	    #endregion
	    #region MouseOverProcess
	    private GameObject prevMouseOverObject = null;
	    private GameObject curMouseOverObject = null;

	    /// <summary>
	    /// Set to zero only when the move branch of OverProcess fires.
	    /// </summary>
	    private float mouseOverTime = 0.0f;
		#endregion

		////////////////////////////////////////////////////////////////////////////////	default api
		private void LateUpdate ()	{
			// Order matters: button handling runs before OverProcess, so the press handlers still
			// see the hovered object from the previous frame, and prevMousePos is updated only at
			// the end.
			curMousePos = Input.mousePosition;

			////////////////////////////////////////////////////////////////////////////////	2d picking
			//좌클릭 또는 우클릭시 처리..
			//다운 마우스 왼쪽 또는 오른쪽을 눌렀다가 손을 뗀다거나
			//다운 마우스 왼쪽 또는 오른쪽을 누른 상태로 마우스가 존재하는 게임오브젝트를 바꾼다거나
			//마우스가 처음 다운 된 게임오브젝트와 손을 뗀 지점의 게임오브젝트가 다르면 드롭 상태
			if (!LeftProcess()) {
				//if are you starting leftclick process?	marking
				if (prevLeftPickingObject != null && leftDropCallback != null) {
					// A false result covers both an idle frame and an interrupted press. Only a
					// press that reached the pick callback has prevLeftPickingObject set, so a
					// click released on the frame after pressing, or a drag off the object,
					// reports its drop here.
					leftDropCallback(prevLeftPickingObject, leftPickingTime, curMousePos);
				}

				// This also runs on every idle frame, so the left picking fields are null whenever
				// no left press is being tracked.
				ResetLeftProcess();
			}

			if (!RightProcess()) {
				//if are you starting rightclick process?	marking
				if (prevRightPickingObject != null && rightDropCallback != null) {
					rightDropCallback(prevRightPickingObject, rightPickingTime, curMousePos);
				} 

				ResetRightProcess();
			}

			OverProcess ();

			// True when the mouse has not moved since the last frame. OverProcess has just set
			// prevMouseOverObject, so it holds this frame's hovered object.
			if (prevMousePos.Equals (curMousePos)) {
				if (prevMouseOverObject != null && mouseNormalCallback != null) {
					mouseNormalCallback (prevMouseOverObject, mouseOverTime, curMousePos);
				}
			}

			prevMousePos = curMousePos;
		}

	    ////////////////////////////////////////////////////////////////////////////////	main function
	    /// <summary>
	    /// 개체를 선책하지 않았다면 null를 리턴합니다.
	    /// </summary>
	    /// <returns>The picking.</returns>
	    private GameObject CheckPicking() {
		    // Sorting ascending by depth and then walking from the end tries cameras from the
		    // highest depth down. Only cameras whose viewport rect contains the mouse are tested,
		    // and the first 2D raycast hit wins.
		    Camera[] cameras = Camera.allCameras;

		    //높은 Depth순으로 정렬
		    Array.Sort(cameras,
		        delegate (Camera r1, Camera r2) {
		            return r1.depth.CompareTo(r2.depth);
		        }
		    );
		    
		    //높은 Depth순가장 Viewport를 가진 카메라를 찾는다.
		    for (int i = cameras.Length - 1; i >= 0; i--) {
		        Camera cam = cameras[i];
		        Vector3 viewportPos = cam.ScreenToViewportPoint(Input.mousePosition);

		        if (viewportPos.x >= 0.0f && viewportPos.x <= 1.0f &&
		            viewportPos.y >= 0.0f && viewportPos.y <= 1.0f) {
		            Vector3 wp = cam.ScreenToWorldPoint(Input.mousePosition);

		        	// A hit returns at once; a miss falls through to the next camera with lower
		        	// depth.
		        	RaycastHit2D hit = Physics2D.Raycast (wp, Vector3.forward);
		        	if (hit && hit.collider != null) {
		        		return hit.transform.gameObject;
		        	}
						
		        	// Fires once for each camera that contains the mouse and misses, even if a
		        	// lower camera then hits. It passes the hovered object from before this call.
		        	if (mousePickNothingCallback != null) {
		        		mousePickNothingCallback (curMouseOverObject, mouseOverTime, curMousePos);
		        	}
		        }
		    }
		    
		    return null;
	    }

	    bool OverProcess ()
	    {
			// With a null result both branches are skipped, and the end of the method clears
			// prevMouseOverObject.
			curMouseOverObject = CheckPicking ();

			if (curMouseOverObject != null) {
				if (mouseOverCallback != null) {
					//홀드 이벤트가 발생할 경우 over 이벤트는 무시한다.
					if (prevMouseOverObject != null && prevMouseOverObject.Equals (curMouseOverObject)) {
						// Over fires on every frame the same object stays hovered with neither
						// button held. The first frame on a new object only records it, so Over
						// starts one frame later.
						if (Input.GetMouseButton (0).Equals (false) && Input.GetMouseButton (1).Equals (false)) {
							mouseOverState = kMouseOverState.Over;
							mouseOverTime += Time.deltaTime;

							mouseOverCallback (curMouseOverObject, mouseOverTime, curMousePos);

							prevMouseOverObject = curMouseOverObject;

							return true;
						}
					}
				}
			}

			if (curMouseOverObject != null) {
				if (mouseMoveCallback != null) {
					// Moving to another non-null object raises move only after hovering has
					// already reached Over or Move, and the hover time restarts at zero.
					if (prevMouseOverObject != curMouseOverObject) {
						if (mouseOverState.Equals (kMouseOverState.Over) || mouseOverState.Equals (kMouseOverState.Move)) {
							//이벤트를 발생했거나 이미 이벤트가 동작중이고 이전 마우스 위치와 다를경우 콜백
							mouseOverState = kMouseOverState.Move;
							mouseOverTime = 0.0f;

							mouseMoveCallback (curMouseOverObject, mouseOverTime, curMousePos);

							prevMouseOverObject = curMouseOverObject;

							return true;
						}
					}
				}
			}

			// Otherwise just record the current object so the next frame can compare against it.
			prevMouseOverObject = curMouseOverObject;

			return false;
	    }

	    /// <summary>
	    /// 개체를 선책했다면 true를 반환합니다.
	    /// </summary>
	    /// <returns><c>true</c>, picking is ok, <c>false</c> picking is not it is.</returns>
	    bool LeftProcess ()
	    {
			//if are you not picking in previously?	picking => deferred processing
			if (Input.GetMouseButtonDown (0).Equals (true) && leftPickingState.Equals (kPickingState.Normal)) {
				// Press frame, accepted only from Normal. If CheckPicking finds nothing the method
				// returns false and LateUpdate resets the left side.
				curLeftPickingObject = CheckPicking ();

				if (curLeftPickingObject != null) {
					leftPickingState = kPickingState.LPicking;
					leftPickingTime += Time.deltaTime;

					if (curLeftPickingObject != null && leftPickingCallback != null) {
						leftPickingCallback (curLeftPickingObject, leftPickingTime, curMousePos);

						prevLeftPickingObject = curLeftPickingObject;

						return true;
					}
				}
			} else if (Input.GetMouseButton (0).Equals (true) && (leftPickingState.Equals (kPickingState.LPicking) || leftPickingState.Equals (kPickingState.LStay))) {
				//if are you down to continuous hold?	it`s hold evnet
				curLeftPickingObject = CheckPicking ();

				// While the button is held, the object must still be the picked one and
				// leftStayCallback must be set. Otherwise the false return makes LateUpdate report
				// a drop for the previous object and reset.
				if (curLeftPickingObject != null && leftStayCallback != null) {
					//홀드 이벤트가 발생할 경우 down 이벤트는 무시한다.
					if (prevLeftPickingObject.Equals (curLeftPickingObject)) {
						leftPickingState = kPickingState.LStay;
						leftPickingTime += Time.deltaTime;

						leftStayCallback (curLeftPickingObject, leftPickingTime, curMousePos);

						prevLeftPickingObject = curLeftPickingObject;

						return true;
					}
				}
			} else if (Input.GetMouseButtonUp (0).Equals (true) && leftPickingState.Equals (kPickingState.LStay)) {
				//if are you down to continuous hold?	it`s drag evnet
				if (curLeftPickingObject != null && leftDropCallback != null) {
					// A release after at least one stay frame reports the drop here with the last
					// stayed object. Because this returns true, LateUpdate does not report the
					// drop again.
					leftDropCallback (curLeftPickingObject, leftPickingTime, curMousePos);

					ResetLeftProcess();

					return true;
				}
			}

	        return false;
	    }

	    /// <summary>
	    /// Returns left tracking to Normal with no objects and zero time; called on every frame
	    /// LeftProcess returns false and after a drop.
	    /// </summary>
	    void ResetLeftProcess ()
	    {
	        leftPickingState = kPickingState.Normal;

	        prevLeftPickingObject = null;
	        curLeftPickingObject = null;
	        
	        leftPickingTime = 0.0f;
	    }

	    /// <summary>
	    /// 개체를 선책했다면 true를 반환합니다.
	    /// </summary>
	    /// <returns><c>true</c>, picking is ok, <c>false</c> picking is not it is.</returns>
	    bool RightProcess () {
			//if are you not picking in previously?	picking => deferred processing
			if (Input.GetMouseButtonDown (1).Equals (true) && rightPickingState.Equals (kPickingState.Normal)) {
				// Mirror of LeftProcess for mouse button 1, with its own state, objects and timer.
				curRightPickingObject = CheckPicking ();

				if (curRightPickingObject != null) {
					rightPickingState = kPickingState.RPicking;
					rightPickingTime += Time.deltaTime;

					if (curRightPickingObject != null && rightPickingCallback != null) {
						rightPickingCallback (curRightPickingObject, rightPickingTime, curMousePos);

						prevRightPickingObject = curRightPickingObject;

						return true;
					}
				}
			} else if (Input.GetMouseButton (1).Equals (true) && (rightPickingState.Equals (kPickingState.RPicking) || rightPickingState.Equals (kPickingState.RStay))) {
				//if are you down to continuous hold?	it`s hold evnet
				curRightPickingObject = CheckPicking ();

				if (curRightPickingObject != null && rightStayCallback != null) {
					//홀드 이벤트가 발생할 경우 down 이벤트는 무시한다.
					if (prevRightPickingObject.Equals (curRightPickingObject)) {
						rightPickingState = kPickingState.RStay;
						rightPickingTime += Time.deltaTime;

						rightStayCallback (curRightPickingObject, rightPickingTime, curMousePos);

						prevRightPickingObject = curRightPickingObject;

						return true;
					}
				}
			} else if(Input.GetMouseButtonUp (1).Equals (true) && rightPickingState.Equals (kPickingState.RStay)) {
				//if are you down to continuous hold?	it`s drag evnet
				if (curRightPickingObject != null && rightDropCallback != null) {
					rightDropCallback (curRightPickingObject, rightPickingTime, curMousePos);
					ResetRightProcess ();

					return true;
				}
			}

			return false;
	    }

	    void ResetRightProcess (){
	        rightPickingState = kPickingState.Normal;

	        prevRightPickingObject = null;
	        curRightPickingObject = null;
	        
	        rightPickingTime = 0.0f;
	    }

		////////////////////////////////////////////////////////////////////////////////	
		public bool CompareTag (GameObject _go) {
			// True if the hovered, left-picked or right-picked object has the same tag as _go; the
			// picked slots are set only during a tracked press. _go must be non-null whenever any
			// of those slots is set.
			if (curMouseOverObject != null) {
				if (curMouseOverObject.tag.Equals (_go.tag)) {
					return true;
				}
			}

			if (curLeftPickingObject != null) {
				if (curLeftPickingObject.tag.Equals (_go.tag)) {
					return true;
				}
			}

			if (curRightPickingObject != null) {
				if (curRightPickingObject.tag.Equals (_go.tag)) {
					return true;
				}
			}

			return false;
		}

		public bool CompareLayer (GameObject _go)	{
			if (curMouseOverObject != null) {
				// Checks the same three slots as CompareTag, comparing layer indices.
				if (curMouseOverObject.layer.Equals (_go.layer)) {
					return true;
				}
			}

			if (curLeftPickingObject != null) {
				if (curLeftPickingObject.layer.Equals (_go.layer)) {
					return true;
				}
			}

			if (curRightPickingObject != null) {
				if (curRightPickingObject.layer.Equals (_go.layer)) {
					return true;
				}
			}

			return false;
		}

		public bool CompareName (GameObject _go)	{
			if (curMouseOverObject != null) {
				// Checks the same three slots, comparing object names.
				if (curMouseOverObject.name.Equals (_go.name)) {
					return true;
				}
			}

			if (curLeftPickingObject != null) {
				if (curLeftPickingObject.name.Equals (_go.name)) {
					return true;
				}
			}

			if (curRightPickingObject != null) {
				if (curRightPickingObject.name.Equals (_go.name)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Compares the GetHashCode results of the three slots with that of _go.
		/// </summary>
		public bool CompareHashCode (GameObject _go)	{
			if (curMouseOverObject != null) {
				if (curMouseOverObject.GetHashCode().Equals(_go.GetHashCode())) {
					return true;
				}
			}

			if (curLeftPickingObject != null) {
				if (curLeftPickingObject.GetHashCode().Equals(_go.GetHashCode())) {
					return true;
				}
			}

			if (curRightPickingObject != null) {
				if (curRightPickingObject.GetHashCode().Equals(_go.GetHashCode())) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Overload for a hash value taken earlier, such as the result of GetHashCode on an object.
		/// </summary>
		public bool CompareHashCode (int _hashcode) {
			if (curMouseOverObject != null) {
				if (curMouseOverObject.GetHashCode().Equals(_hashcode)) {
					return true;
				}
			}

			if (curLeftPickingObject != null) {
				if (curLeftPickingObject.GetHashCode().Equals(_hashcode)) {
					return true;
				}
			}

			if (curRightPickingObject != null) {
				if (curRightPickingObject.GetHashCode().Equals(_hashcode)) {
					return true;
				}
			}

			return false;
		}
	}
}
