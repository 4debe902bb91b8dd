/*
 * Plays a title image animation: the image grows until it is 1024 wide, holds, fades its colour
 * out, and then destroys its own object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace GALVETIX
{
    public class nsUTitleManager : MonoBehaviour
    {
        nsMain iMain;

        public enum TitlePhase
        {
            Scale, FadeOut
        }
        TitlePhase currentPhase;
        Image image;

        // Use this for initialization
        void Awake()
        {
            iMain = nsMain.Instance;            
            image = GetComponent<Image>();
            StartCoroutine(TitleCoroutine());
        }

        /// <summary>
        /// Each pass adds 4 to x and 2 to y. Once x reaches 1024, the scale is set to exactly 1024
        /// by 512, there is a 3 second pause, and the fade phase begins. The fade branch
        /// re-requests a one-second fade to transparent each pass. The object is destroyed after
        /// the 1000th fade pass, with each pass followed by a 0.01 second sync.
        /// </summary>
        IEnumerator TitleCoroutine()
        {
            Vector3 deltaScale = new Vector3(4.0f, 2.0f, 0);
            Color targetColor = image.color;
            targetColor.a = 0.0f;
            int count = 0;

            while (true)
            {
                if (currentPhase.Equals(TitlePhase.Scale))
                {
                    transform.localScale += deltaScale;
                    if (transform.localScale.x >= 1024.0f)
                    {
                        transform.localScale = new Vector3(1024.0f, 512.0f, 1.0f);
                        currentPhase = TitlePhase.FadeOut;
                        yield return iMain.Sync(3.0f);
                    }
                }
                else if(currentPhase.Equals(TitlePhase.FadeOut))
                {
                    image.CrossFadeColor(targetColor, 1.0f, false, true);
                    ++count;
                    if (count.Equals(1000)) { break; }
                }
                yield return iMain.Sync(0.01f);
            }
            Destroy(this.gameObject);
        }
    }
}
