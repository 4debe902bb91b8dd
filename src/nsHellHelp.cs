/*
 * Drives a three-page help popup. Init wires the popup's child buttons to buy, enter, page and
 * close handlers, Show opens it on page 0, and BackHelp and NextHelp swap the page sprite. Only
 * page 2 shows the counters, plus either the enter button or the not-enter message, chosen by
 * canEnter. UpdateJewelCount sets canEnter by comparing the jewel count with kPrice.hell.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 0 : Help_1
/// 1 : Help_2
/// 2 : Help_3
/// </summary>
namespace GALVETIX {
	public class nsHellHelp : MonoBehaviour {
		/// <summary>
		/// ------------------------- Component --------------------------
		/// </summary>
		private nsTextureManager	iTex;
		private nsSound				iSound;
		/// ------------------------- Component --------------------------


		private GameObject			popupGo;

		/// ------------------------- UI Image --------------------------
		private GameObject			buyButtonGo;
		private GameObject			enterButtonGo;
		private GameObject			notEnterMsgGo;
		private Image				helpImg;
		private Text				jewelCount;
		private Text				repairKitCount;
		/// ------------------------- UI Image --------------------------


		private StringBuilder		combineText;
		/// <summary>
		/// Current page, kept in 0..2 by BackHelp and NextHelp; Show resets it to 0.
		/// </summary>
		private int					showPageIdx;
		/// <summary>
		/// Set by UpdateJewelCount so that NextHelp, on reaching page 2, knows whether to show the
		/// enter button or the not-enter message.
		/// </summary>
		private bool				canEnter;
		
		
		/// ------------------------- Call Back ---------------------------
		private VoidNoParameter		showHellGate;
		/// ------------------------ Call Back ----------------------------




		public void Init(VoidNoParameter _buyRepairKit, VoidNoParameter _enterHell, VoidNoParameter _showHellGate) {
			/// init Component
			iTex = nsTextureManager.Instance;
			iSound = nsSound.Instance;
			combineText = new StringBuilder();

			popupGo = gameObject;
			helpImg = popupGo.GetComponent<Image>();

			// Relies on child order: the first three Text components are the jewel count, the
			// repair kit count and the not-enter message, in that order.
			Text[] findText = popupGo.GetComponentsInChildren<Text>();
			jewelCount = findText[0];
			repairKitCount = findText[1];
			notEnterMsgGo = findText[2].gameObject;

			// Buttons are also taken by child order: buy, enter, back, next, close.
			nsUClickButton[] findButton = gameObject.GetComponentsInChildren<nsUClickButton>();

			findButton[0].Down = true;
			findButton[0].downCallBack = _buyRepairKit;
			buyButtonGo = findButton[0].gameObject;

			findButton[1].Down = true;
			findButton[1].downCallBack = _enterHell;
			enterButtonGo = findButton[1].gameObject;

			findButton[2].Down = true;
			findButton[2].downCallBack = BackHelp;

			findButton[3].Down = true;
			findButton[3].downCallBack = NextHelp;

			findButton[4].Down = true;
			findButton[4].downCallBack = Close;
			/// init Component

			
			/// set callback
			showHellGate = _showHellGate;

			/// close
			Close(false);
		}


		private void BackHelp() {
			// Pressing back on page 0 gives -1, which resets to 0 with no sprite change or sound;
			// stepping from page 2 to page 1 hides every page-2 control.
			if(--showPageIdx < 0) {
				showPageIdx = 0;
			} else {
				if(showPageIdx.Equals(1)) {
					buyButtonGo.SetActive(false);
					enterButtonGo.SetActive(false);
					jewelCount.gameObject.SetActive(false);
					repairKitCount.gameObject.SetActive(false);
					notEnterMsgGo.SetActive(false);
				}

				helpImg.sprite = iTex.GetHellHelp(showPageIdx);
				iSound.SfxPlayOneShot(kAudioClip.SFX_Click);
			}
		}

		private void NextHelp() {
			// Pressing next on page 2 gives 3, which is clamped back to 2 with no sprite change or
			// sound.
			if(++showPageIdx > 2) {
				showPageIdx = 2;
			} else {
				if(showPageIdx.Equals(2)) {
					buyButtonGo.SetActive(true);
					jewelCount.gameObject.SetActive(true);
					repairKitCount.gameObject.SetActive(true);

					if(canEnter) {
						enterButtonGo.SetActive(true);
					} else {
						notEnterMsgGo.SetActive(true);
					}
				}

				helpImg.sprite = iTex.GetHellHelp(showPageIdx);
				iSound.SfxPlayOneShot(kAudioClip.SFX_Click);
			}
		}




		public void UpdateRepairKitCount(long _count) {
			// The one StringBuilder is cleared and reused rather than a new one built per update.
			combineText.Remove(0, combineText.Length);
			combineText.AppendFormat(kStringFormat.repairKitCount, _count);
			repairKitCount.text = combineText.ToString();
		}

		public void UpdateJewelCount(long _count) {
			// Below the price (e.g. a count one short of kPrice.hell) the enter button is hidden
			// and the message shown; at or above it, the reverse. canEnter records which case
			// applied.
			if(_count < kPrice.hell) {
				if(notEnterMsgGo.activeSelf.Equals(false)) {
					notEnterMsgGo.SetActive(true);
				}

				enterButtonGo.SetActive(false);
				canEnter = false;
			} else {
				notEnterMsgGo.SetActive(false);

				if(enterButtonGo.activeSelf.Equals(false)) {
					enterButtonGo.SetActive(true);
				}

				canEnter = true;
			}

			combineText.Remove(0, combineText.Length);
			combineText.AppendFormat(kStringFormat.repairKitCount, _count);
			jewelCount.text = combineText.ToString();
		}




		/// <summary>
		/// Opens on page 0 with all page-2 controls hidden, whatever page the popup was closed on.
		/// </summary>
		public void Show() {
			popupGo.SetActive(true);

			showPageIdx = 0;

			buyButtonGo.SetActive(false);
			enterButtonGo.SetActive(false);
			notEnterMsgGo.SetActive(false);
			jewelCount.gameObject.SetActive(false);
			repairKitCount.gameObject.SetActive(false);
			helpImg.sprite = iTex.GetHellHelp(showPageIdx);
		}

		/// <summary>
		/// Close-button handler; unlike Close(bool), it always runs the hell-gate callback and
		/// plays the click sound.
		/// </summary>
		public void Close() {
			popupGo.SetActive(false);
			showHellGate();

			iSound.SfxPlayOneShot(kAudioClip.SFX_Click);
		}

		/// <summary>
		/// Init calls this with false so the popup starts hidden without running the hell-gate
		/// callback.
		/// </summary>
		public void Close(bool _showHellGate) {
			popupGo.SetActive(false);
			if(_showHellGate) showHellGate();
		}
	}
}
