using UnityEngine;
using UnityEngine.UI;

namespace GALVETIX
{
/* 현재 사용되는 무기고 관련 팝업에 대한 조정, 이미지변경 등을 해주는 클래스
*/
    public class nsUPopupWeapon : MonoBehaviour
    {

        RectTransform rectTf;
        RectTransform buyButtonTf;
        Image[] backImgArray;         // 이펙트 배경 (이벤트 받아들여서 색 바꾸기위함)
        Image[] weaponIconArray;      // 이펙트 이미지 넣음
        Text[] commentArray;          // 설명 스트링 넣음 
        Text price;                   // 비용 출력용 변수

        /// <summary>
        /// This is the bound for the selection index and for the locked and unlocked tint loops.
        /// </summary>
        int listItemCount;            // 리스트에 채운 무기 수
        int beforeSelected;           // 지난번에 선택한 항목
        float limitListYPos;          // 스크롤 제한용 변수

        Sprite selectedBack;
        Sprite notSelectedBack;

        private float deltaYPos = 125.0f;     // 팝업 엘리멘트가 가로로 한줄 내려갈 때 움직이는 크기

        private Vector3 buyButtonPos = new Vector3(640, 0, -1);

        void Awake()
        {
            rectTf = transform.GetChild(1).GetChild(0).GetComponent<RectTransform>();
        }

        /* 첫 소환시에 무기상점에서 weapon에 들어갈 항목 갯수만큼 생성 하면서 배경 이미지 조정까지 함.
        */
        public void InitPopupWeapon( int _items )
        {

            GameObject maskObj = rectTf.gameObject;

            // Height fits _items rows 125 apart plus 100.
            rectTf.sizeDelta = new Vector2(0, (_items-1) * deltaYPos + 100);

            backImgArray = new Image[_items];
            weaponIconArray = new Image[_items];
            commentArray = new Text[_items];

            listItemCount = _items;

            Vector3 posVec3 = new Vector3(0, -50, 0);
            string path = "Prefabs/UI/Popup/PopupItem_Weapon";
            nsUtility iUtil = nsUtility.Instance;

            Transform childTf = null;
            nsTextureManager iTM = nsTextureManager.Instance;

            for (int loopCount = 0; loopCount < _items; loopCount++)
            {

                backImgArray[loopCount] =
                    iUtil.InstantiateGetComponent<Image>( path, posVec3, maskObj );

                childTf = backImgArray[loopCount].transform;

                weaponIconArray[loopCount] =
                    childTf.GetChild(0).GetComponent<Image>();

                weaponIconArray[loopCount].sprite =
                    iTM.GetWeaponSprite( loopCount );

                commentArray[loopCount] =
                    childTf.GetChild(1).GetComponent<Text>();


                commentArray[loopCount].text = WeaponInfo.info[loopCount];

                posVec3.y -= deltaYPos;
            }
            weaponIconArray[_items - 1].sprite = iTM.GetWeaponSprite(0);

           // This is the scroll limit. Rows below it cannot be scrolled to the top.
           limitListYPos = rectTf.sizeDelta.y - 700;

            buyButtonTf =
                iUtil.InstantiateGetComponent<RectTransform>(
                    "Prefabs/UI/Popup/Popup_BuyWeapon",
                    buyButtonPos,
                    maskObj,
                    "Buy Button" );

            price = buyButtonTf.GetChild(0).GetComponent<Text>();

            nsUClickButton clickButton = buyButtonTf.GetComponent<nsUClickButton> ();
            clickButton.Click = true;
            // One shared buy button is moved beside whichever row is selected, instead of one
            // button per row.
            clickButton.clickCallBack = BuyItem;

            selectedBack = Resources.Load<Sprite>( "Textures/UI/Button/Window_In_Frame_Selected" );
            notSelectedBack = Resources.Load<Sprite>( "Textures/UI/Button/Window_In_Frame" );

            transform.GetChild(2).GetComponent<Text>().text = "무기 가게";
        }
        /* 선택된 무기 위치로 구입 버튼을 옮기고 구입 가능 여부에 따라 보이거나 숨김
        */
        private void UpdateBuyButton(int _idx, string _price, bool _canRankUp)
        {
            // beforeSelected starts at 0, so the first call clears row 0.
            if (beforeSelected < listItemCount)
            {
                backImgArray[beforeSelected].sprite = notSelectedBack;
            }

            // Follows the row spacing. For example, _idx 3 puts the button at y = -375.
            buyButtonPos.y = -(_idx * deltaYPos);
            buyButtonTf.localPosition = buyButtonPos;

            price.text = _price;
            if (_idx < listItemCount)
            {
                backImgArray[_idx].sprite = selectedBack;
            }

            beforeSelected = _idx;


            // 만수 안된 경우
            if (_idx <= kInt.maxWeaponLv)
            {
                // 구입 버튼 보이도록
                if (!buyButtonTf.gameObject.activeSelf)
                    buyButtonTf.gameObject.SetActive(true);
            }
            // 만수인 경우
            else
            {
                if (_canRankUp)
                {
                    // 구입 버튼 보이도록
                    if (!buyButtonTf.gameObject.activeSelf)
                        buyButtonTf.gameObject.SetActive(true);
                }
                else
                {
                    buyButtonTf.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The price color is supplied by the caller rather than computed here.
        /// </summary>
        public void UpdatePriceColor(Color _col)
        {
            price.color = _col;
        }

        /* 무기상점이 열리면서 어느 곳까지 리스트를 밀지 정하는 메소드
        */
        private void UpdateListPosition(int _idx)
        {
            Vector3 posVec3 = rectTf.localPosition;
            // Scrolls the row to the top, clamped to limitListYPos, then adds the 350 rest offset.
            posVec3.y = deltaYPos * _idx;
            if (posVec3.y > limitListYPos)
            {
                posVec3.y = limitListYPos;
            }
            posVec3.y += 350;
            rectTf.localPosition = posVec3;
        }


        /* 팝업이 열리면서 파라미터를 넘겨옴 해당무기과 만수가능여부 전달
        */
        public void ShowPopup(int _idx, string _price, bool _canRankUp)
        {
            // 인덱스 넣은 값이 0부터 시작이라서 1을 더한다. 겜블은 현재값, 컴뱃은 그다음 무기
            UpdateBuyButton(++_idx, _price, _canRankUp);

            // The incremented index can reach listItemCount. Stepping back keeps the scroll and
            // tint loops inside the list.
            if (_idx >= listItemCount)
                _idx--;

            UpdateListPosition(_idx);

            // 밝게 보여질 아이템 이상은 회색으로 한다
            int itemIdx = 0;

            // 해금된것만 밝게 만듬
            for (itemIdx = 0; itemIdx <= _idx; itemIdx++)
                weaponIconArray[itemIdx].color = Color.white;

            // 잠금은 회색으로 만듬
            for (; itemIdx < listItemCount; itemIdx++)
                weaponIconArray[itemIdx].color = kColor.gray;

            gameObject.SetActive(true);
        }

        /* 무기고 관련 팝업을 끔.
        */
        public void ClosePopup()
        {
            gameObject.SetActive(false);
        }

        /* 구입 버튼을 누르면 업그레이드 콜백을 호출함.
        */
        public VoidNoParameter upgradeButtonDown;
        private void BuyItem()
        {
            // Without a listener, the press is ignored.
            if (upgradeButtonDown != null)
            {
                upgradeButtonDown();
            }
        }
    }
}
