/*
 * Builds the general shop list: one row per item with an icon, a description and a price button
 * whose sprite depends on which currency group the item is in. Init must run once after Awake, and
 * it hides the drone_04 price button until ActiveHellDrone shows it. ShowPopup resets the list to
 * the top and recolours prices through getPriceColor, which must be assigned beforehand. A price
 * button click plays the click sound and passes the row index to buyButtonDown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALVETIX
{
/* 상점에서 품목이 눌렸을 때의 행동을 결정하는 메소드들을 가지고 있는 버튼 클래스
*/
    public class nsUPopupShop : MonoBehaviour
    {
        nsSound iSound;
        RectTransform rectTf;
        Image[] backImgArray;         // 이펙트 배경 (이벤트 받아들여서 색 바꾸기위함)
        Text[] commentArray;          // 설명 스트링 넣음 
        Text[] priceArray;            // 스트링 비용

        GameObject buyHellDrone;

        float limitListYPos;          // 스크롤 제한용 변수

        private float deltaYPos = 125.0f;// 팝업 엘리멘트가 가로로 한줄 내려갈 때 움직이는 크기

        // 항목별 비용 색을 받아오는 콜백
        public ColorParameterInt2 getPriceColor;

        void Awake()
        {
            iSound = nsSound.Instance;
            rectTf = transform.GetChild(1).GetChild(0).GetComponent<RectTransform>();
        }
        /* 처음 소환되며 상점에 필요한 이미지들을 불러와서 상품배너 생성
        */
        public void Init( int _items )
        {

            GameObject maskObj = rectTf.gameObject;

            // Uses the same list sizing as the effect popup: (items - 1) × 125 + 100, with rows
            // starting at y -50 and stepping down by 125.
            rectTf.sizeDelta = new Vector2(0, (_items-1) * deltaYPos + 100);

            backImgArray = new Image[_items];
            commentArray = new Text[_items];
            priceArray = new Text[_items];

            Image[] iconImgs = new Image[_items];
            Image[] priceImgs = new Image[_items];

            Vector3 posVec3 = new Vector3(0, -50, 0);
            string path = "Prefabs/UI/Popup/PopupItem_Shop";
            nsUtility iUtil = nsUtility.Instance;
            nsTextureManager iTM = nsTextureManager.Instance;
            // Three price-button sprites, loaded once and picked by index 0, 1 or 2 in the
            // assignments after the loop.
            Sprite[] buyImgs = new Sprite[3];
            buyImgs[0] = Resources.Load<Sprite>("Textures/UI/Button/Button_Buy_Gold");
            buyImgs[1] = Resources.Load<Sprite>("Textures/UI/Button/Button_Buy_Jewel");
            buyImgs[2] = Resources.Load<Sprite>("Textures/UI/Button/Button_Buy_Money");

            Transform childTf = null;
            nsUClickButton clickButton = null;

            for (int loopCount = 0; loopCount < _items; loopCount++)
            {

                backImgArray[loopCount] =
                    iUtil.InstantiateGetComponent<Image>( path, posVec3, maskObj );

                childTf = backImgArray[loopCount].transform;

                iconImgs[loopCount] =
                    childTf.GetChild(0).GetComponent<Image>();

                iconImgs[loopCount].sprite = iTM.GetShop( loopCount );

                commentArray[loopCount] =
                    childTf.GetChild(1).GetComponent<Text>();

                priceImgs[loopCount] =
                    childTf.GetChild(2).GetComponent<Image>();

                priceArray[loopCount] =
                    priceImgs[loopCount].GetComponentInChildren<Text>();

                clickButton =
                    priceImgs[loopCount].GetComponent<nsUClickButton>();
                // The price button, not the row, takes the click and reports the row index to
                // BuyItem.
                clickButton.Click = true;

                clickButton.clickParameterCallback = BuyItem;
                clickButton.Parameter = loopCount;

                commentArray[loopCount].text = nsShopInfo.info[loopCount];
                priceArray[loopCount].text = kPrice.shop[loopCount].ToString();

                posVec3.y -= deltaYPos;
            }

            // Sprites are assigned by kShop index after every row exists. Each kShop constant used
            // here must therefore be below _items, or the array access throws. Rows not listed
            // keep the prefab's sprite.
            priceImgs[kShop.randomBox_N].sprite = buyImgs[0];

            priceImgs[kShop.randomBox_P].sprite = buyImgs[1];

            priceImgs[kShop.drone_01].sprite = buyImgs[1];
            priceImgs[kShop.drone_02].sprite = buyImgs[1];
            priceImgs[kShop.drone_03].sprite = buyImgs[1];
            priceImgs[kShop.drone_04].sprite = buyImgs[1];

            priceImgs[kShop.jewel_10].sprite = buyImgs[2];
            priceImgs[kShop.jewel_20].sprite = buyImgs[2];
            priceImgs[kShop.jewel_50].sprite = buyImgs[2];
            priceImgs[kShop.jewel_100].sprite = buyImgs[2];
            priceImgs[kShop.jewel_500].sprite = buyImgs[2];

            priceImgs[kShop.exchange_1].sprite = buyImgs[1];
            priceImgs[kShop.exchange_10].sprite = buyImgs[1];
            priceImgs[kShop.exchange_50].sprite = buyImgs[1];

            // The drone_04 price button is stored so ActiveHellDrone can show it later. Until then
            // that row has no visible buy button.
            buyHellDrone = priceImgs[kShop.drone_04].gameObject;
            // 처음에는 비활성화 상태로 보여지도록 함
            buyHellDrone.SetActive(false);

            // Cap used by UpdateListPosition, computed the same way as in the effect list.
            limitListYPos = rectTf.sizeDelta.y - 700;

            // The title label is the popup's third child.
            transform.GetChild(2).GetComponent<Text>().text = "만물상";
        }

        /* 팝업을 킴 Active해줌 이때 가격에 따라 COLOR로 구분함
        */
        public void ShowPopup()
        {
            // Calls getPriceColor with kPrice.typeShop and each row index. There is no null check,
            // so the callback must be assigned before the popup opens.
            UpdatePriceColor();

            Vector3 posVec3 = rectTf.localPosition;
             // The shop always opens at the top offset 350, whereas the effect popup scrolls to
             // its active row.
             posVec3.y = 350;
            rectTf.localPosition = posVec3;
            gameObject.SetActive(true);
        }



        public void UpdatePriceColor()
        {
            for (int loopCount = 0; loopCount < priceArray.Length ; loopCount++)
            {
                priceArray[loopCount].color =
                    getPriceColor(kPrice.typeShop, loopCount);
            }
        }

        /* 상점이 열리면서 어느 곳까지 리스트를 밀지 정하는 메소드
        */
        private void UpdateListPosition(int _idx)
        {
            Vector3 posVec3 = rectTf.localPosition;
            // For example, 14 rows give a size of 13 × 125 + 100 = 1725 and a limit of 1025. Row 2
            // then gives 250 + 350 = 600, while row 10 is capped at 1025 + 350 = 1375.
            posVec3.y = deltaYPos * _idx;
            if (posVec3.y > limitListYPos)
            {
                posVec3.y = limitListYPos;
            }
            posVec3.y += 350;
            rectTf.localPosition = posVec3;
        }

        /* 상점 팝업을 끔.
        */
        public void ClosePopup()
        {
            gameObject.SetActive(false);
        }

        
        /* 사신 활성화 용.
        */
        public void ActiveHellDrone()
        {
            // Requires Init to have run, because buyHellDrone is only set there.
            buyHellDrone.SetActive(true);
        }

        /* 상점에서 해당 품목을 눌렀을시 품목 번호를 넘김
        */
        public VoidParameterInt1 buyButtonDown;
        public VoidNoParameter droneTimeOver;
        private void BuyItem(int _itemNumber)
        {
            // The sound plays even when no listener is attached. The index forwarded is the row
            // set as the price button's Parameter in Init.
            iSound.SfxPlayOneShot( kAudioClip.SFX_Click );

            if (buyButtonDown != null)
            {
                buyButtonDown(_itemNumber);
            }
        }
    }
}
