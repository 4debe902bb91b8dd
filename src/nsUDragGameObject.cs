/*
 * Lets this object be dragged with the left mouse button, following the cursor in Camera.main's
 * view while keeping the object's screen depth. keyCode must also be held unless it is
 * KeyCode.None. IsDrag is true while the coroutine runs.
 */
using System.Collections;

using UnityEngine;

namespace GALVETIX
{
    public class nsUDragGameObject : MonoBehaviour
    {
        [SerializeField]
        bool isDrag = false;

        public bool IsDrag
        {
            get { return isDrag; }
        }

        [SerializeField]
        KeyCode keyCode;

        IEnumerator OnMouseDown()
        {
            isDrag = true;

            // Retrieve the Mouse position given by system
            Vector3 mousePosition = Input.mousePosition;

            // Convert world position to screen position
            Vector3 sourceSpace = Camera.main.WorldToScreenPoint(transform.position);

            // Get the offset between mouse real screen position and virtual screen position
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, sourceSpace.z));

            while (Input.GetMouseButton(0) && (Input.GetKey(keyCode) || keyCode == KeyCode.None))
            {
                // Reusing sourceSpace.z keeps the object's distance from the camera, and adding
                // offset keeps the grab point under the cursor instead of snapping the pivot to
                // it.
                Vector3 currentScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, sourceSpace.z);
                Vector3 currentPosition = Camera.main.ScreenToWorldPoint(currentScreenSpace) + offset;
                transform.position = currentPosition;

                yield return nsMain.Instance.OnlyNull();
            }

            isDrag = false;
        }
    }
}
