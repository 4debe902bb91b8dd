/*
 * Health gauge as a filled Image: Init shows it full, Damage sets fill to remaining over maximum
 * (250 of 1000 gives 0.25), CloseGauge hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALVETIX {
	public class nsUBossHp : MonoBehaviour {
		private Image image;
		private float maxHp;




		public void Awake() {
			image = GetComponent<Image>();
			CloseGauge();
		}




		public void Init(int _maxHp) {
			maxHp = _maxHp;
			image.fillAmount = 1.0f;

			gameObject.SetActive(true);
		}

		public void Damage(int _remainHp) {
			image.fillAmount = _remainHp / maxHp;
		}

		public void CloseGauge() {
			gameObject.SetActive(false);
		}
	}
}
