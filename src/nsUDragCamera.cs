/*
 * Scrolls achivementCamera vertically while the left mouse button is held after pressing on this
 * object's collider. keyCode works as an optional modifier, and KeyCode.None means no key is
 * needed. Unity runs the IEnumerator OnMouseDown as a coroutine; on release it clamps the camera
 * and sets a target that Update eases toward with SmoothDamp.
 */
using System.Collections;

using UnityEngine;

namespace GALVETIX
{
    public class nsUDragCamera : MonoBehaviour
    {
        [SerializeField]
        bool isDrag = false;

        public bool IsDrag
        {
            get { return isDrag; }
        }

        [SerializeField]
        KeyCode keyCode;

		private float offset = 0.0f;
		public Camera achivementCamera;

		IEnumerator OnMouseDown()
		{
			if(achivementCamera == null)
			{
				yield return nsMain.Instance.OnlyNull();
			}

			isDrag = true;

			Vector3 beforeMousePosition = Input.mousePosition;
			Vector3 currentMousePosition;

			// Each frame moves the camera y by the mouse's pixel change, inverted: the mouse
			// rising 5 px lowers the camera 5 units. offset keeps the last frame's change for the
			// fling after release.
			while (Input.GetMouseButton(0) && (Input.GetKey(keyCode) || keyCode == KeyCode.None))
			{
				animationStart = false;

				currentMousePosition = Input.mousePosition;

				if (Input.mousePosition != beforeMousePosition)
				{
					offset = beforeMousePosition.y - currentMousePosition.y;
					achivementCamera.transform.position = new Vector3(achivementCamera.transform.position.x, 
						achivementCamera.transform.position.y + (offset), achivementCamera.transform.position.z);
				}
				else
				{
					offset = 0.0f;
				}

				beforeMousePosition = currentMousePosition;

				yield return nsMain.Instance.OnlyNull();
			}

			//라인제한.. -10485
			if (achivementCamera.transform.position.y > 430.0f)
			{
				// Past either limit the camera is pulled 10 units inside it: above 430 it goes to
				// 420, and below bottomLimit it goes to bottomLimit + 10.
				achivementCamera.transform.position = new Vector3(achivementCamera.transform.position.x, 
					420.0f, achivementCamera.transform.position.z);
			}
			else if (achivementCamera.transform.position.y < bottomLimit)
			{
				achivementCamera.transform.position = new Vector3(achivementCamera.transform.position.x,
					bottomLimit + 10.0f, achivementCamera.transform.position.z);
			}

			// The fling starts from the release position. animationStart stays true until the next
			// drag begins, so Update keeps easing on every frame.
			currentCameraPos = achivementCamera.transform.position;
			animationStart = true;

			isDrag = false;
		}


		Vector3 targetPos;
		float velocity = 0.0f;
		float smoothTime = 0.5f;

		private float bottomLimit = -10485.0f;

		bool animationStart = false;
		Vector3 currentCameraPos;

		void Update()
		{
			if (animationStart)
			{
				SmoothToTarget();
			}
		}

		//이 방식은 드래그가 완료되고 애니메이션동작시 드래그시작시간이 느릴경우 갑자기 이동하는 듯한 모션을 가진다.
		void SmoothToTarget ()
		{
			// The target is the release position plus 30 times the last frame's drag. For example,
			// offset 4 with release y 100 gives 220, which is then clamped the same way as the
			// drag end.
			targetPos.y = currentCameraPos.y + (offset * 30.0f);

			if (targetPos.y > 430.0f)
			{
				targetPos.y = 420.0f;
			}

			if (targetPos.y < bottomLimit)
			{
				targetPos.y = (bottomLimit + 10.0f);
			}

			// velocity carries over between frames and between drags; smoothTime 0.5 is roughly
			// the time taken to reach the target.
			float valueY = Mathf.SmoothDamp(achivementCamera.transform.position.y, targetPos.y, ref velocity, smoothTime);

			achivementCamera.transform.position = new Vector3(achivementCamera.transform.position.x, valueY, achivementCamera.transform.position.z);
		}
    }
}
