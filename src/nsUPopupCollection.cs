/*
 * Shows a grid of collection icons split into rank tabs, and tints each entry by whether it is
 * collected according to nsItemManager's Collected table. Init must run once after Awake. It
 * spawns one tab button per rank and a pool of icon images sized by the d-rank count, laid out
 * four to a row under the mask transform. RankSelect then reuses that pool for whichever rank is
 * displayed: it swaps sprites, tints and click state, resizes the mask and hides surplus icons.
 * Clicking a collected icon calls ClickCollection, which picks the rank's info table by
 * displayRankIdx and opens it through nsMsgManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALVETIX
{
/* 컬렉션 보여주는 팝업
   변경된 기획에 의해 탐식도감으로 사용되는 곳
*/
    public class nsUPopupCollection : MonoBehaviour
    {

        /// <summary>
        /// The second child's first child of this popup. Icons are parented under it, and
        /// RankSelect changes its sizeDelta and localPosition to fit and rescroll each rank.
        /// </summary>
        RectTransform rectTransform;
        Image[] imgArray;
        Image[] rankImgArray;
        nsUClickButton[] clickArray;

        private nsTextureManager iTex;
        private nsMsgManager iMsg;
        private nsSound iSound;

        /// <summary>
        /// Rank whose entries the icon pool shows. ShowPopup keeps it, so reopening the popup
        /// returns to the last chosen rank.
        /// </summary>
        private int displayRankIdx = kCollection.d_Rank;

        private float deltaRankXPos = 105.0f;
        private float deltaYPos = 160.0f;
        /// <summary>
        /// Jagged array indexed [rank][entry]. The inner length is the entry count that RankSelect
        /// uses for that rank.
        /// </summary>
        private bool[][] collected;
        /// <summary>
        /// Mask height per rank, filled in Init. The x component stays 0.
        /// </summary>
        private Vector2[] maskSize;

        // 컬렉션 아이콘 색 변기위함
        private readonly Color collectedColor = Color.white;
        private readonly Color notCollectedColor = Color.black;

        /// <summary>
        /// Local position the mask is reset to whenever a rank tab is pressed, so a newly chosen
        /// rank starts unscrolled.
        /// </summary>
        private readonly Vector3 maskZeroPos = new Vector3( -320.0f, 350.0f, 0 );

        public VoidParameterInt1 buyEffectButtonDown;

        void Awake()
        {
            iTex = nsTextureManager.Instance;
            iMsg = nsMsgManager.Instance;
            iSound = nsSound.Instance;

            rectTransform = transform.GetChild(1).GetChild(0).GetComponent<RectTransform>();
        }

        /* 비밀노트가 로드 되어있는 상태일 경우에 컬렉션 수집 상태를 불러옴. 
        */
        public void Init()
        {
            nsUtility iUtil = nsUtility.Instance;

            // 수집 이미지 갯수( 랭크, d)
            int spawnCount = iTex.CollectionCountForRank( kCollection.d_Rank );

            // 수집 배열 로드
            collected = nsItemManager.Instance.Collected;

            GameObject maskObject = rectTransform.gameObject;

            // 스폰 순번
            int loopCount = 0;

            // 스폰 위치
            Vector3 spawnPos = new Vector3( -280.0f, 373.0f, -1.0f );

            // 프리팹 패스
            string prefabPath = "Prefabs/UI/Popup/PopupItem_Collection_Rank";

            // 생성 이미지
            Image spawnImage = null;
            nsUClickButton uClickButton = null;

            displayRankIdx = kCollection.d_Rank;
            maskSize = new Vector2[kCollection.length];
            rankImgArray = new Image[kCollection.length];

            // 랭크 버튼 생성
            for (loopCount = kCollection.d_Rank; loopCount < maskSize.Length; loopCount++)
            {
                // Height is full rows times 160, plus 152.5 for a partial last row. For example,
                // 10 entries give 10/4 = 2 rows = 320, and 10 % 4 = 2 adds 152.5 for 472.5. Eight
                // entries give exactly 320.
                maskSize[loopCount].y = iTex.CollectionCountForRank( loopCount ) / 4 * deltaYPos;
                if ( iTex.CollectionCountForRank( loopCount ) % 4 != 0 )
                    maskSize[loopCount].y += 152.5f;

                // Tabs are parented to the popup itself rather than the mask, so they do not
                // scroll. Each one sits 105 to the right of the previous one.
                spawnImage = iUtil.InstantiateGetComponent<Image>( prefabPath, spawnPos, gameObject );
                // RankSelect uses the sprite one rank count (6) further for rank buttons that are not
                // selected. The unshifted sprite marks the selected rank.
                spawnImage.sprite = iTex.GetUICollectionRank( loopCount + kCollection.length );

                uClickButton = spawnImage.GetComponent<nsUClickButton>();
                // The tab fires on press and passes its own rank index to RankSelect.
                uClickButton.Down = true;
                uClickButton.downParameterCallback = RankSelect;
                uClickButton.Parameter = loopCount;

                rankImgArray[loopCount] = spawnImage;
                spawnPos.x += deltaRankXPos;
            }
            // After the loop every tab shows the unselected sprite, so the starting d rank is
            // switched back to its selected sprite.
            rankImgArray[kCollection.d_Rank].sprite = iTex.GetUICollectionRank(kCollection.d_Rank);
            rectTransform.sizeDelta = maskSize[kCollection.d_Rank];

            // 컬렉션 이미지 생성
            spawnPos = Vector3.zero;
            prefabPath = "Prefabs/UI/Popup/PopupItem_Collection";

            // The pool is sized from the d-rank count only, and RankSelect reuses it for every
            // rank.
            imgArray = new Image[spawnCount];
            clickArray = new nsUClickButton[spawnCount];

            for ( loopCount = 0; loopCount < spawnCount; loopCount++ )
            {

                imgArray[loopCount] = iUtil.InstantiateGetComponent<Image>( prefabPath, maskObject );
                // Every fourth index starts a new row. Index 0 sits at (0,0), indices 1 to 3 step
                // right by 160 up to x 480, and index 4 returns to x 0 at y -160. The row spacing
                // doubles as the column spacing.
                if ( (loopCount & 3).Equals( 0 ) )
                {
                    if (loopCount > 0)
                    {
                        spawnPos.x = 0;
                        spawnPos.y -= deltaYPos;
                    }
                }
                else
                {
                    spawnPos.x += deltaYPos;
                }
                clickArray[loopCount] = imgArray[loopCount].GetComponent<nsUClickButton>();
                // Each icon reports its own pool index, which ClickCollection uses as the entry
                // number within the displayed rank.
                clickArray[loopCount].clickParameterCallback = ClickCollection;
                clickArray[loopCount].Parameter = loopCount;

                // 수집했으면
                if ( collected[displayRankIdx][loopCount] )
                {
                    imgArray[loopCount].color = collectedColor;
                    // Only collected icons are made clickable here. Uncollected ones keep the
                    // prefab's click state until RankSelect sets it.
                    clickArray[loopCount].Click = true;
                }
                else
                {
                    imgArray[loopCount].color = notCollectedColor;
                }

                imgArray[loopCount].sprite =
                    iTex.GetCollection( displayRankIdx, loopCount );

                imgArray[loopCount].transform.localPosition = spawnPos;

            }


        }
        /// <summary>
        /// Calling RankSelect with the default -1 skips the click sound and keeps the current rank,
        /// mask size and scroll. It still refreshes the tab sprites and collected states before the
        /// popup becomes visible.
        /// </summary>
        public void ShowPopup()
        {
            RankSelect();


            gameObject.SetActive(true);
        }

        public void ClosePopup()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Tab presses pass 0 or more, so they play the click sound and switch rank. A value of -1
        /// only repaints the current rank.
        /// </summary>
        public void RankSelect(int _rank = -1)
        {
            if (_rank > -1)
            { 
                iSound.SfxPlayOneShot( kAudioClip.SFX_Click );
            }

            if (_rank != -1)
            {
                displayRankIdx = _rank;
                rectTransform.localPosition = maskZeroPos;
                rectTransform.sizeDelta = maskSize[displayRankIdx];
            }

            // 랭크 버튼
            int loopCount = 0;
            // The selected tab uses its rank's sprite, and the others use the sprite shifted by
            // kCollection.length.
            for ( loopCount = 0; loopCount < kCollection.length; loopCount++ )
            {
                if (displayRankIdx.Equals(loopCount))
                {
                    rankImgArray[loopCount].sprite =
                    iTex.GetUICollectionRank(loopCount);
                }
                else
                {
                    rankImgArray[loopCount].sprite =
                    iTex.GetUICollectionRank(loopCount + kCollection.length);

                }
            }

            // 랭크별 가지고 있는 탐식도감 갯수
            int spawnCount = collected[displayRankIdx].Length;

            // Pool entries up to the rank's entry count get that rank's sprite and are re-enabled
            // if a previous rank hid them. Click is set in both directions, so an entry made
            // clickable for another rank does not stay clickable.
            for (loopCount = 0; loopCount < spawnCount; loopCount++)
            {
                imgArray[loopCount].sprite =
                    iTex.GetCollection(displayRankIdx, loopCount);
                if ( collected[displayRankIdx][loopCount] )
                {
                    imgArray[loopCount].color = collectedColor;
                    clickArray[loopCount].Click = true;
                }
                else
                {
                    imgArray[loopCount].color = notCollectedColor;
                    clickArray[loopCount].Click = false;
                }
                if (!imgArray[loopCount].gameObject.activeSelf)
                {
                    imgArray[loopCount].gameObject.SetActive( true );
                }
            }

            // This loop continues from the rank's count, so pool entries past it are hidden and
            // made unclickable. Entries that are already hidden are left as they are.
            for (; loopCount < imgArray.Length; loopCount++)
            {
                if (imgArray[loopCount].gameObject.activeSelf)
                {
                    imgArray[loopCount].gameObject.SetActive( false );
                    clickArray[loopCount].Click = false;
                }
            }
        }

        /// <summary>
        /// _number is the pool index of the clicked icon, so it indexes the info table of the
        /// displayed rank. A displayRankIdx that matches none of the six rank constants opens
        /// nothing.
        /// </summary>
        private void ClickCollection(int _number)
        {
            iSound.SfxPlayOneShot( kAudioClip.SFX_Click );

            if (displayRankIdx.Equals(kCollection.d_Rank))
            {
                iMsg.ShowCollectionMsg( null, CollectionInfo.rankDInfo[_number],
                    displayRankIdx, _number );
            }
            else if (displayRankIdx.Equals(kCollection.c_Rank))
            {
                iMsg.ShowCollectionMsg( null, CollectionInfo.rankCInfo[_number],
                    displayRankIdx, _number );
            }
            else if (displayRankIdx.Equals(kCollection.b_Rank))
            {
                iMsg.ShowCollectionMsg( null, CollectionInfo.rankBInfo[_number],
                    displayRankIdx, _number );
            }
            else if (displayRankIdx.Equals(kCollection.a_Rank))
            {
                iMsg.ShowCollectionMsg( null, CollectionInfo.rankAInfo[_number],
                    displayRankIdx, _number );
            }
            else if (displayRankIdx.Equals(kCollection.s_Rank))
            {
                iMsg.ShowCollectionMsg( null, CollectionInfo.rankSInfo[_number],
                    displayRankIdx, _number );
            }
            else if (displayRankIdx.Equals(kCollection.hell_Rank))
            {
                iMsg.ShowCollectionMsg( null, CollectionInfo.rankHInfo[_number],
                    displayRankIdx, _number );
            }
        }
    }
}
