/*
 * Builds a scrolling list of wall effects, one row per effect with an icon, a description and a
 * price button, and tracks which row is highlighted as the active effect. InitPopupEffect must run
 * first, because it creates the arrays every other method indexes. ShowPopup and UpdateWallEffect
 * share beforeSelected to move the highlight sprite from the old row to the new one. ShowPopup
 * also scrolls the list toward the active row. Price button clicks are forwarded as the row index
 * through buyEffectButtonDown, and price colours come from the getPriceColor callback, which must
 * be assigned before the popup is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALVETIX
{
    public class nsUPopupEffect : MonoBehaviour
    {

        RectTransform rectTf;
        Image[] backImgArray;         // 이펙트 배경 (이벤트 받아들여서 색 바꾸기위함)
        Image[] effectIconArray;      // 이펙트 이미지 넣음
        Text[] commentArray;          // 설명 스트링 넣음
        Image[] priceImgArray;        // 비용 버튼 이미지
        Text[] priceArray;            // 스트링 비용

        /// <summary>
        /// Starts at 0, so the first highlight swap clears row 0.
        /// </summary>
        int beforeSelected;           // 지난번에 선택한 부적
        float limitListYPos;          // 스크롤 제한용 변수

        Sprite selectedBack;
        Sprite notSelectedBack;

        private float deltaYPos = 125.0f;     // 팝업 엘리멘트가 가로로 한줄 내려갈 때 움직이는 크기
        // 항목별 비용 색을 받아오는 콜백
        public ColorParameterInt2 getPriceColor;

        void Awake()
        {
            rectTf = transform.GetChild(1).GetChild(0).GetComponent<RectTransform>();
        }
        /* 첫 소환시에 부적상점에서 shop에 들어갈 이펙트 항목 갯수만큼 생성 하면서 배경 이미지 조정까지 함.
        */
        public void InitPopupEffect( int _items )
        {
            GameObject maskObj = rectTf.gameObject;

            // Height fits rows spaced 125 apart, with 100 for the last one. For example, 5 items
            // give 4 × 125 + 100 = 600. Rows start at y -50 and step down by 125.
            rectTf.sizeDelta = new Vector2(0, (_items-1) * deltaYPos + 100);

            backImgArray = new Image[_items];
            effectIconArray = new Image[_items];
            commentArray = new Text[_items];
            priceImgArray = new Image[_items];
            priceArray = new Text[_items];

            Vector3 posVec3 = new Vector3(0, -50, 0);
            string path = "Prefabs/UI/Popup/PopupItem_Effect";
            nsUtility iUtil = nsUtility.Instance;
            nsTextureManager iTM = nsTextureManager.Instance;

            Transform childTf = null;
            nsUClickButton clickButton = null;

            for (int loopCount = 0; loopCount < _items; loopCount++)
            {

                backImgArray[loopCount] =
                    iUtil.InstantiateGetComponent<Image>( path, posVec3, maskObj );

                childTf = backImgArray[loopCount].transform;

                effectIconArray[loopCount] =
                    childTf.GetChild(0).GetComponent<Image>();

                effectIconArray[loopCount].sprite =
                    iTM.GetWallEffectIcon( loopCount );

                commentArray[loopCount] =
                    childTf.GetChild(1).GetComponent<Text>();

                priceImgArray[loopCount] =
                    childTf.GetChild(2).GetComponent<Image>();

                priceArray[loopCount] =
                    priceImgArray[loopCount].GetComponentInChildren<Text>();

                clickButton =
                    priceImgArray[loopCount].GetComponent<nsUClickButton>();

                // The price button, not the row background, receives the click and reports the row
                // index to BuyItem.
                clickButton.Click = true;

                clickButton.clickParameterCallback = BuyItem;
                clickButton.Parameter = loopCount;

                commentArray[loopCount].text = nsEffectInfo.info[loopCount];
                priceArray[loopCount].text = kPrice.wallEffect[loopCount].ToString();

                posVec3.y -= deltaYPos;
            }

            // This is the largest scroll offset UpdateListPosition allows. With five rows it is
            // 600 - 700 = -100, so every offset for a short list gets clamped.
            limitListYPos = rectTf.sizeDelta.y - 700;
            selectedBack = Resources.Load<Sprite>( "Textures/UI/Button/Window_In_Frame_Selected" );
            notSelectedBack = Resources.Load<Sprite>( "Textures/UI/Button/Window_In_Frame" );

            transform.GetChild(2).GetComponent<Text>().text = "부적 가게";
        }


        /* 현재 적용된 이펙트 타입을 파라미터로 받음.
           현재 이펙트 상태에 따라서 몇번째 장소로 이동시킬 지 결정 할 수 있게됨
        */
        public void ShowPopup(int _wallType)
        {
            // Colours are recomputed through getPriceColor on every open, before the list becomes
            // visible. There is no null check, so the callback must already be set.
            UpdatePriceColor();

            Vector3 posVec3 = rectTf.localPosition;
             posVec3.y = 350;



            gameObject.SetActive(true);
            // Checks the stored index against the array before clearing the old highlight.
            if (beforeSelected < backImgArray.Length)
            {
                backImgArray[beforeSelected].sprite = notSelectedBack;
            }
            // The default wall has no row, so nothing is highlighted and the list returns to the
            // top at y 350. Any other value is used directly as a row index and must be in range.
            if (_wallType.Equals(kWallEffects.defaultWall))
            {

                rectTf.localPosition = posVec3;
            }
            else
            {
                backImgArray[_wallType].sprite = selectedBack;
                beforeSelected = _wallType;

                UpdateListPosition(_wallType);
            }
        }

        public void UpdatePriceColor()
        {
            for (int loopCount = 0; loopCount < priceArray.Length; loopCount++)
            {
                priceArray[loopCount].color =
                    getPriceColor(kPrice.typeEffect, loopCount);
            }
        }

        /* 상점이 열리면서 어느 곳까지 리스트를 밀지 정하는 메소드
        */
        private void UpdateListPosition(int _idx)
        {
            Vector3 posVec3 = rectTf.localPosition;
            // The offset is 125 per row above the target, capped at limitListYPos, then shifted by
            // the top position 350. For example, with 10 rows the limit is 1225 - 700 = 525, so
            // row 3 gives 375 + 350 = 725 and row 8 gives 525 + 350 = 875.
            posVec3.y = deltaYPos * _idx;
            if (posVec3.y > limitListYPos)
            {
                posVec3.y = limitListYPos;
            }
            posVec3.y += 350;
            rectTf.localPosition = posVec3;
        }

        /* 이펙트 상점을 끔.(SetActive = false)
        */
        public void ClosePopup()
        {
            gameObject.SetActive(false);
        }
        

        /* 이펙트 상점의 항목을 누르면 이펙트 타입을 int로 파라미터를 전달함
        */
        public VoidParameterInt1 buyEffectButtonDown;
        /// <summary>
        /// Does nothing if no listener has been attached.
        /// </summary>
        private void BuyItem(int _effectNumber)
        {
            if (buyEffectButtonDown != null)
            {
                buyEffectButtonDown(_effectNumber);
            }
        }




        /* 이펙트 변경시 배경이미지 변경
        */
        public void UpdateWallEffect(int _effectNumber)
        {
            // Performs the same highlight swap as ShowPopup but does not move the list.
            // _effectNumber must be a valid row index.
            if (beforeSelected < backImgArray.Length)
            { 
                backImgArray[beforeSelected].sprite = notSelectedBack;
            }

            backImgArray[_effectNumber].sprite = selectedBack;
            beforeSelected = _effectNumber;
        }
    }
}
