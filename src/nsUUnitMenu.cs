/*
 * Places and fills a pop-up menu for one of twelve slots arranged in two columns. Awake caches the
 * child parts by index and precomputes the slot positions. ShowMenu places and opens the menu,
 * UpdateWeaponInfo fills the upgrade preview, ActiveHellMode swaps the upgrade controls for the
 * repair control, and CloseMenu hides the menu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALVETIX {
	public class nsUUnitMenu : MonoBehaviour {

		private nsTextureManager iTex;

		private GameObject go;
		private GameObject upgradeGo;

		private RectTransform menuTransform;
		private RectTransform weaponTransform;
		private RectTransform effectTransform;
		private RectTransform beforeTransform;
		private RectTransform afterTransform;
		private RectTransform repairTransform;

		private Text price;

		private Image before;
		private Image after;

		private Vector3[] menuPos;

		private readonly float deltaYPos = 168.0f;

		private Vector3 weaponRPos = new Vector3(-197, 42, 0);
		private Vector3 effectRPos = new Vector3(-197, -42, 0);

		private Vector3 weaponLPos = new Vector3(197, 42, 0);
		private Vector3 effectLPos = new Vector3(197, -42, 0);

		private Vector3 repairLPos = new Vector3(38, 0, 0);
		private Vector3 repairRPos = new Vector3(-38, 0, 0);

		void Awake ()
		{
			iTex = nsTextureManager.Instance;

			go = gameObject;
			// Children are found by sibling order: 0 is the upgrade panel, 1 weapon, 2 effect and
			// 3 repair. Child 0 also holds the price text and the before and after images, so
			// reordering the hierarchy changes what these fields point to.
			menuTransform = go.GetComponent<RectTransform> ();

			upgradeGo = menuTransform.GetChild (0).gameObject;
			weaponTransform = menuTransform.GetChild (1).GetComponent<RectTransform> ();
			effectTransform = menuTransform.GetChild (2).GetComponent<RectTransform> ();
			repairTransform = menuTransform.GetChild (3).GetComponent<RectTransform> ();
			repairTransform.gameObject.SetActive (false);

			Transform background = menuTransform.GetChild (0);

			price = background.GetChild (0).GetComponent<Text> ();
			beforeTransform = (RectTransform)background.GetChild (1);
			before = beforeTransform.GetComponent<Image> ();
			afterTransform = (RectTransform)background.GetChild (2);
			after = afterTransform.GetComponent<Image> ();

			menuPos = new Vector3[12];

			// Slots 0 to 5 run down the right column at x 594, and slots 11 to 6 run down the left
			// column at x -594. Both start at y 384 and step by deltaYPos: 384, 216, 48, -120,
			// -288, -456. Slots 5 and 6 therefore share the bottom row.
			Vector3 rPos = new Vector3 (594.0f, 384.0f, -9.0f);
			Vector3 lPos = new Vector3 (-594.0f, 384.0f, -9.0f);

			for (int i = 0; i < 6; i++) {
				menuPos [i] = rPos;
				menuPos [11 - i] = lPos;

				rPos.y -= deltaYPos;
				lPos.y -= deltaYPos;
			}
		}

		////////////////////////////////////////////////////////////////////////////////	메뉴열기
		public void ShowMenu (int _pieIdx)
		{
			// _pieIdx must be 0 to 11. Right-column slots put the weapon, effect and repair parts
			// at negative x, and left-column slots put them at positive x.
			menuTransform.localPosition = menuPos [_pieIdx];

			if (_pieIdx < 6) {
				weaponTransform.localPosition = weaponRPos;
				effectTransform.localPosition = effectRPos;
				repairTransform.localPosition = repairRPos;
			} else {
				weaponTransform.localPosition = weaponLPos;
				effectTransform.localPosition = effectLPos;
				repairTransform.localPosition = repairLPos;
			}

			go.SetActive (true);
		}

		////////////////////////////////////////////////////////////////////////////////	정보갱신(업그레이드)
		public void UpdateWeaponInfo (int _pieIdx, int _currentLevel, int _price, bool _canRankUp)
		{
			// Unlike in ShowMenu, this index is treated as 1-based: slot 1 reads
			// weaponAngleAfterMove[0].
			_pieIdx = _pieIdx - 1;

			beforeTransform.localEulerAngles = kVector3Arr.weaponAngleAfterMove [_pieIdx];
			afterTransform.localEulerAngles = kVector3Arr.weaponAngleAfterMove [_pieIdx];

			before.sprite = iTex.GetWeaponSprite (_currentLevel);

			// The after image previews the next level. At or above kInt.maxWeaponLv it shows
			// sprite 0 when a rank-up is possible, and otherwise asks for level + 1 as in the case
			// below the maximum.
			if (_currentLevel < kInt.maxWeaponLv) {
				after.sprite = iTex.GetWeaponSprite (++_currentLevel);
			} else {
				if (_canRankUp) {
					after.sprite = iTex.GetWeaponSprite (0);
				} else {
					after.sprite = iTex.GetWeaponSprite (++_currentLevel);
				}
			}

			price.text = _price.ToString ();
		}

		public void UpdatePriceColor (Color _col)
		{
			price.color = _col;
		}

		/// <summary>
		/// Hell mode shows only the repair control; leaving it restores the upgrade panel, weapon
		/// and effect parts and hides repair again.
		/// </summary>
		public void ActiveHellMode (bool _active)
		{
			if(_active) {
				upgradeGo.SetActive (false);
				weaponTransform.gameObject.SetActive (false);
				effectTransform.gameObject.SetActive (false);
				repairTransform.gameObject.SetActive (true);

			} else {
				upgradeGo.SetActive (true);
				weaponTransform.gameObject.SetActive (true);
				effectTransform.gameObject.SetActive (true);
				repairTransform.gameObject.SetActive (false);
			}
		}
			
		public void CloseMenu ()
		{
			go.SetActive (false);
		}
	}
}
