/*
 * Keeps the visible game view at a 16:9 shape. It shrinks the viewport rect of each camera in
 * Camera.allCameras and fills the leftover side or top and bottom bands with clones of a
 * background prefab that has its own Camera. The layout is computed once, from Awake, and the
 * clones are parented under this object.
 */
using UnityEngine;

namespace GALVETIX
{
    public class FixedResolution : MonoBehaviour
    {
        //배경을 Scissor값으로 가로 채우는 오브젝트
        public GameObject m_objBackScissor;

        void Awake()
        {
            UpdateResolution();
        }

        void UpdateResolution()
        {
            // Captured before the background clones are created, so the loops below never rescale
            // the clones' own rects.
            Camera[] cameras = Camera.allCameras;

            //16:9 비율
            float width = Screen.width / 16.0f;
            // Comparing Screen.width/16 with Screen.height/9 shows which way the screen departs
            // from 16:9; at 1920x1080 both are 120 and neither branch runs.
            float height = Screen.height / 9.0f;

            if(width > height)    //출력화면의 가로가 9(세로)보다 더 큰경우.
            {
                //기본 배경 Scissor 설정
                float scissorWidth = (width - height) * 0.5f;
                // This is the fraction of screen width for each side bar. At 2560x1080, width 160
                // and height 120 give (40*0.5)/160 = 0.125, so each bar is 320 px and 1920 px stay
                // in the middle. Each camera rect is squeezed into that middle band, so a full
                // (0,0,1,1) rect becomes (0.125,0,0.75,1).
                scissorWidth /= width;

                //스크린 영역에 16:9의 비율을 맞추기위해 카메라 Scissor값으로 채운다.
                foreach(Camera c in cameras)
                {
                    //카메라의 변위 조정
                    c.rect = new Rect(((Screen.width * scissorWidth) / Screen.width) + (c.rect.x * (1.0f - (scissorWidth * 2))), 
                    c.rect.y, c.rect.width * (1.0f - (scissorWidth * 2)), c.rect.height);
                }

                GameObject leftBackground = GameObject.Instantiate(m_objBackScissor);
                // (Screen.width * scissorWidth) / Screen.width reduces to scissorWidth, so this
                // bar spans x 0 to scissorWidth at full height. m_objBackScissor needs a Camera
                // component, or GetComponent returns null here.
                leftBackground.GetComponent<Camera>().rect = new Rect(0, 0, (Screen.width * scissorWidth) / Screen.width, 1);

                GameObject rightBackground = GameObject.Instantiate(m_objBackScissor);
                // The right bar starts at 1 - scissorWidth and has the same width.
                rightBackground.GetComponent<Camera>().rect = new Rect((Screen.width - (Screen.width * scissorWidth)) / Screen.width, 0, (Screen.width * scissorWidth) / Screen.width, 1);

                leftBackground.transform.parent = gameObject.transform;
                rightBackground.transform.parent = gameObject.transform;
            }
            else if(width < height)   //출력화면의 가로가 9(세로)보다 더 작은경우
            {
                //기본 배경 Scissor 설정
                float scissorHeight = (height - width) * 0.5f;
                // Same idea vertically. At 1600x1200, width 100 and height 133.3 give
                // scissorHeight 0.125, so camera rects map y to 0.125 + y*0.75 and height to
                // height*0.75, leaving a 1600x900 band between two 150 px bars.
                scissorHeight /= height;

                //스크린 영역에 9:16의 비율을 맞추기위해 카메라 Scissor값으로 채운다.
                foreach(Camera c in cameras)
                {
                    //카메라의 변위 조정
                    c.rect = new Rect(c.rect.x, ((Screen.height * scissorHeight) / Screen.height) + (c.rect.y * (1.0f - (scissorHeight * 2))), 
                    c.rect.width, c.rect.height * (1.0f - (scissorHeight * 2)));
                }

                GameObject topBackground = GameObject.Instantiate(m_objBackScissor);
                // Viewport y is measured from the bottom, so this bar sits along the bottom edge
                // and the next one sits along the top, starting at 1 - scissorHeight.
                topBackground.GetComponent<Camera>().rect = new Rect(0, 0, 1, (Screen.height * scissorHeight) / Screen.height);

                GameObject bottomBackground = GameObject.Instantiate(m_objBackScissor);
                bottomBackground.GetComponent<Camera>().rect = new Rect(0, (Screen.height - (Screen.height * scissorHeight)) / Screen.height, 1, (Screen.height * scissorHeight) / Screen.height);

                topBackground.transform.parent = gameObject.transform;
                bottomBackground.transform.parent = gameObject.transform;
            }
            else
            {
                //우연히 출력화면을 정확히 16:9비율로 쓰는경우에 대해서
            }
        }
    }
}
