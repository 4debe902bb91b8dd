/*
 * Drives a message box built from its first three children: a close button, a content text and a
 * title text. InitMsgBox must run first to bind them, and it hides the box; ShowMsgBox fills the
 * texts and shows the box.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALVETIX{
	public class nsUMsgBox : MonoBehaviour{		
		private nsUClickButton closeButton;
		private Text content, title;

		public void InitMsgBox(VoidNoParameter _closeCallback = null){
			closeButton = transform.GetChild(0).GetComponent<nsUClickButton>();
			closeButton.Down = true;
			
			if(object.Equals(_closeCallback, null)){
				// Without a callback, pressing close just hides the box.
				closeButton.downCallBack = DefaultCloseCallback;
			}else{
				closeButton.downCallBack = _closeCallback;
			}
			
			content = transform.GetChild(1).GetComponent<Text>();
			title = transform.GetChild(2).GetComponent<Text>();
			
			gameObject.SetActive(false);
		}
		
		private void DefaultCloseCallback (){ gameObject.SetActive(false); }

		public void ShowMsgBox(string _content, string _title = ""){
			title.text = _title;
			content.text = _content;
			
			gameObject.SetActive(true);
		}
	}
}
