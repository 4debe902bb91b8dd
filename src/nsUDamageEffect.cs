/*
 * Shows a brief hit flash when a zombie attacks. EnabledEffect picks a UV frame from sUVs.uvFrame
 * and turns the renderer on, and a looping coroutine paced by nsMain.Sync turns it back off. The
 * coroutine polls every 0.1 s, and once it sees the renderer on it waits the 0.2 s time before
 * hiding it, so a flash lasts about 0.2 to 0.3 s.
 */
using UnityEngine;
using System.Collections;

namespace GALVETIX
{
    public class nsUDamageEffect : MonoBehaviour
    {
        static nsMain iMain;    

        static readonly float time = 0.2f;

        MeshFilter mf;
        MeshRenderer mr;

        void Awake()
        {
            if (null == (object)iMain) { iMain = nsMain.Instance; }

            mf = GetComponent<MeshFilter>();
            mr = GetComponent<MeshRenderer>();

            if (mr != null)
            {
                mr.enabled = false;
            }

            StartCoroutine(this.MainCoroutine());
        }

        void OnEnable() { StartCoroutine(this.MainCoroutine()); }

        IEnumerator MainCoroutine()
        {
            while (true)
            {
                if (mr.enabled)
                {
                    yield return iMain.Sync(time);
                    mr.enabled = false;
                }

                yield return iMain.Sync(0.1f);
            }
        }

        /// <summary>
        /// 좀비 공격시 타격 효과 발동
        /// </summary>
        public void EnabledEffect()
        {
            if (mr != null)
            {
                this.RandomUV();
                mr.enabled = true;
            }
        }

        void RandomUV()
        {
            if (mf.Equals(null)) { return; }

            // Random.Range with int arguments excludes the upper bound, so the frame index is 0 to
            // 3.
            mf.mesh.uv = sUVs.uvFrame[Random.Range(0, 4)];
        }
    }
}
