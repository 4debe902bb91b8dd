/*
 * Singleton that owns the modal message boxes, built from prefabs under a UI canvas in Init and
 * held in arrays indexed by kMsgBox constants. Each Show method opens one box and sets activeMsg;
 * while it is set, further Show calls are ignored, not queued. Apply boxes sit over a blocker that
 * has no click handler. Collection, hell score and buff boxes sit over a close layer whose click
 * runs CancelButtonDown, which hides the box named by activeMsgType.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALVETIX {
	public class nsMsgManager : nsMonoSingleton<nsMsgManager> {
		/// ------------------------ Component ----------------------------
		private nsTextureManager		iTex;
		private nsSound				iSound;
		/// ------------------------ Component ----------------------------


		/// ---------------------- Msg Object -----------------------------
		private GameObject[]		msgBox;
		private Text[]				title;
		private Text[]				content;
		private Text[]				hellScore;
		private Text				buffText;
		private Image				icon;
		private Image				buffImg;
		private GameObject			cannotSelect;
		private GameObject			closeMsgbox;
		/// ---------------------- Msg Object -----------------------------



		/// ------------------------ Apply Info ---------------------------
		private bool				activeMsg;

		/// <summary>
		/// Index of the box now shown; CancelButtonDown uses it to pick the box to hide.
		/// </summary>
		private int					activeMsgType;
		/// <summary>
		/// Stored by ShowMsg and passed back by ApplyButtonDown, e.g. ShowMsg(type, t, c, 5, cb)
		/// leads to cb(5) when apply is pressed.
		/// </summary>
		private int					applyParameter;
		private VoidParameterInt1	applyCallback;
		/// ------------------------ Apply Info ---------------------------


		/// ------------------------ Callback -----------------------------
		public VoidNoParameter		HellCallback;
		/// ------------------------ Callback -----------------------------


		private nsMsgManager() {
		}

		public bool ActiveMsg {
			get {
				return activeMsg;
			}
		}
		

		/// <summary>
		/// Sizes the per-box arrays that Init fills, so Init must run after Awake.
		/// </summary>
		private void Awake() {
			/// init Component
			iTex = nsTextureManager.Instance;
			iSound = nsSound.Instance;

			msgBox = new GameObject[kMsgBox.length];
			title = new Text[kMsgBox.length];
			content = new Text[kMsgBox.length];
			/// init Component
		}

		public void Init(GameObject _uiCanvas) {
			nsUtility iUtil = nsUtility.Instance;
			
			
			// cannot select field, MsgCollection, MsgHellScore
			cannotSelect = iUtil.Instantiate("Prefabs/UI/MessageBox/CloseMsgBox", _uiCanvas, "can't Select Field");
			// The blocker is a copy of the close prefab with its click component removed, so,
			// unlike closeMsgbox, clicking it does not close the box.
			GameObject.Destroy(cannotSelect.GetComponent<nsUClickButton>());

			msgBox[kMsgBox.apply] = iUtil.Instantiate("Prefabs/UI/MessageBox/MsgBoxApply", _uiCanvas, "Msg Apply");
			msgBox[kMsgBox.applyCancel] = iUtil.Instantiate("Prefabs/UI/MessageBox/MsgBoxApplyCancel", _uiCanvas, "Msg Apply Cancel");
			msgBox[kMsgBox.collection] = iUtil.Instantiate("Prefabs/UI/MessageBox/MsgBoxCollection", _uiCanvas, "Msg Collection");
			msgBox[kMsgBox.hellScore] = iUtil.Instantiate("Prefabs/UI/MessageBox/MsgBoxHellScore", _uiCanvas, "Msg Hell Score");
			// The four hell score texts are used in child order as score, kill count, rank and
			// repair kit count.
			hellScore = msgBox[kMsgBox.hellScore].GetComponentsInChildren<Text>();
			msgBox[kMsgBox.buff] = iUtil.Instantiate("Prefabs/UI/MessageBox/MsgBoxBuff", _uiCanvas, "Msg Buff");
			buffText = msgBox[kMsgBox.buff].GetComponentInChildren<Text>();
			buffImg = msgBox[kMsgBox.buff].transform.GetChild(0).GetComponent<Image>();
			msgBox[kMsgBox.buff].SetActive(false);
			
			closeMsgbox = iUtil.Instantiate("Prefabs/UI/MessageBox/CloseMsgBox", _uiCanvas, "Close Msg");


			RectTransform msgTr = null;
			nsUClickButton clickBtn = null;

			// Each box below kMsgBox.collection gets child 0 as title, child 1 as content and
			// child 2 as the apply button.
			for(int i = 0; i < kMsgBox.collection; ++i) {
				msgTr = msgBox[i].GetComponent<RectTransform>();
				title[i] = msgTr.GetChild(0).GetComponent<Text>();
				content[i] = msgTr.GetChild(1).GetComponent<Text>();
				
				clickBtn = msgTr.GetChild(2).GetComponent<nsUClickButton>();
				clickBtn.Down = true;
				clickBtn.downCallBack = ApplyButtonDown;
			}
			
			// msgTr still points at the last box from the loop, so only that box's fourth child
			// gets the cancel handler.
			clickBtn = msgTr.GetChild(3).GetComponent<nsUClickButton>();
			clickBtn.Down = true;
			clickBtn.downCallBack = CancelButtonDown;

			msgTr = msgBox[kMsgBox.collection].GetComponent<RectTransform>();
			title[kMsgBox.collection] = msgTr.GetChild(0).GetComponent<Text>();
			content[kMsgBox.collection] = msgTr.GetChild(1).GetComponent<Text>();
			icon = msgTr.GetChild(2).GetComponent<Image>();
			

			clickBtn = closeMsgbox.GetComponent<nsUClickButton>();
			clickBtn.Down = true;
			clickBtn.downCallBack = CancelButtonDown;

			
			msgBox[kMsgBox.apply].SetActive(false);
			msgBox[kMsgBox.applyCancel].SetActive(false);
			msgBox[kMsgBox.collection].SetActive(false);
			msgBox[kMsgBox.hellScore].SetActive(false);
			closeMsgbox.SetActive(false);
			cannotSelect.SetActive(false);

			activeMsg = false;
		}


		public void ShowMsg(int _msgType, string _title, string _content, int _applyParameter = 0, VoidParameterInt1 _applyCallback = null) {
			if(activeMsg) return;
			activeMsg = true;

			activeMsgType = _msgType;

			applyParameter = _applyParameter;
			applyCallback = _applyCallback;

			title[activeMsgType].text = _title;
			content[activeMsgType].text = _content;

			msgBox[activeMsgType].SetActive(true);
			cannotSelect.SetActive(true);
		}

		public void ShowCollectionMsg(string _title, string _content, int _rank, int _number) {
			if(activeMsg) return;
			activeMsg = true;

			activeMsgType = kMsgBox.collection;

			title[activeMsgType].text = _title;
			content[activeMsgType].text = _content;
			icon.sprite = iTex.GetCollection(_rank, _number);

			msgBox[activeMsgType].SetActive(true);
			closeMsgbox.SetActive(true);
		}

		public void ShowHellScore(long _score, long _totalKillCount, long _hellRank, long _repairKitCount, VoidNoParameter _callback) {
			if(activeMsg) return;
			activeMsg = true;

			activeMsgType = kMsgBox.hellScore;

			hellScore[0].text = _score.ToString();
			hellScore[1].text = _totalKillCount.ToString();
			hellScore[2].text = _hellRank.ToString();
			hellScore[3].text = _repairKitCount.ToString();

			// Kept so CancelButtonDown can run it when this box closes.
			HellCallback = _callback;

			msgBox[activeMsgType].SetActive(true);
			closeMsgbox.SetActive(true);
		}

		public void ShowBuff(int _buffType) {
			if(activeMsg) return;
			activeMsg = true;
			activeMsgType = kMsgBox.buff;
			
			// _buffType indexes both the text table and the buff sprite.
			buffText.text = kMsgBox.content_Buff[_buffType];
			buffImg.sprite = iTex.GetBuff(_buffType);

			iSound.SfxPlayOneShot(kAudioClip.SFX_Click);

			msgBox[activeMsgType].SetActive(true);
			closeMsgbox.SetActive(true);
		}




		private void ApplyButtonDown() {
			// Closing first clears activeMsg, so a message opened by the callback is not ignored.
			CancelButtonDown();

			if(applyCallback != null) {	// callback이 없다면 변경하지 않는다.
				// Cleared before the call, so a message that the callback opens keeps its own.
				VoidParameterInt1 callback = applyCallback;
				applyCallback = null;
				callback(applyParameter);
			}
		}

		public void CancelButtonDown() {
			iSound.SfxPlayOneShot(kAudioClip.SFX_Click);

			// Runs before activeMsg is cleared, so a message this callback tries to open is
			// ignored.
			if(activeMsgType.Equals(kMsgBox.hellScore)) {
				HellCallback();
			}

			activeMsg = false;

			msgBox[activeMsgType].SetActive(false);
			// A box uses only one of the two layers, so both are checked.
			if(closeMsgbox.activeSelf) closeMsgbox.SetActive(false);
			if(cannotSelect.activeSelf) cannotSelect.SetActive(false);
		}
	}
}
