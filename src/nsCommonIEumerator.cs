using UnityEngine;
using System.Collections;

namespace GALVETIX{
	public class nsCommonIEumerator : nsMonoSingleton<nsCommonIEumerator>{
		/* Inspector 확인용 */
		public bool isPause = false;
		private float endTime = 1.0f;

		public IEnumerator MoveTo(Transform _target, Vector3 _endPos, float _time){
			float lvTime = 0.0f;
			Vector3 lvStart = _target.localPosition;
			Vector3 lvMovePos = Vector3.zero;
			float lvDeltaTime = Time.fixedDeltaTime / _time;
			
			while(lvTime < endTime){
				while(isPause){ yield return new WaitForFixedUpdate(); }
				
				lvTime += lvDeltaTime;
				
				if(lvDeltaTime > endTime){ lvDeltaTime = endTime; }

				lvMovePos = Vector3.Lerp(lvStart, _endPos, lvTime);
				
				_target.localPosition = lvMovePos;

				yield return new WaitForFixedUpdate();
			}
			
			_target.localPosition = _endPos;
		}
		
		public IEnumerator ScaleTo(Transform _target, Vector3 _endScale, float _time, bool _afterInactive = false){
			float lvTime = 0.0f;
			Vector3 lvStart = _target.localScale;
			Vector3 lvNewScale = Vector3.zero;
			float lvDeltaTime = Time.fixedDeltaTime / _time;
			
			while(lvTime < endTime){
				while(isPause){ yield return new WaitForFixedUpdate(); }
				
				lvTime += lvDeltaTime;
				
				if(lvDeltaTime > endTime){ lvDeltaTime = endTime; }
				
				lvNewScale = Vector3.Lerp(lvStart, _endScale, lvTime);
				
				_target.localScale = lvNewScale;
				
				yield return new WaitForFixedUpdate();
			}
			
			_target.localScale = _endScale;

			if(_afterInactive){
				_target.gameObject.SetActive(false);
			}
		}

		public IEnumerator AlphaTo(SpriteRenderer _target, Vector4 _endColor, float _time){
			float lvTime = 0.0f;
			Vector4 lvStart = _target.color;
			Vector4 lvMove = Vector4.zero;
			float lvDeltaTime = Time.fixedDeltaTime / _time;
			
			while(lvTime < endTime){
				while(isPause){ yield return new WaitForFixedUpdate(); }
				
				lvTime += lvDeltaTime;
				
				if(lvDeltaTime > endTime){ lvDeltaTime = endTime; }
				
				lvMove = Vector4.Lerp(lvStart, _endColor, lvTime);
				
				_target.color = lvMove;
				
				yield return new WaitForFixedUpdate();
			}
			
			_target.color = _endColor;
		}
	}
}
