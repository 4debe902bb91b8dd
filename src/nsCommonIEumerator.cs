/*
 * Provides tween coroutines that move, scale or fade a target from its current value to an end
 * value over a given number of seconds, stepping once per fixed update. The caller must pass the
 * returned IEnumerator to StartCoroutine. Setting the shared isPause flag freezes every running
 * tween in place until it is cleared.
 */
using UnityEngine;
using System.Collections;

namespace GALVETIX{
	public class nsCommonIEumerator : nsMonoSingleton<nsCommonIEumerator>{
		/* Inspector 확인용 */
		public bool isPause = false;
		/// <summary>
		/// End of the interpolation parameter; progress runs from 0 up to this value.
		/// </summary>
		private float endTime = 1.0f;

		public IEnumerator MoveTo(Transform _target, Vector3 _endPos, float _time){
			float lvTime = 0.0f;
			Vector3 lvStart = _target.localPosition;
			// Fraction of the tween advanced per fixed step. For example, fixedDeltaTime 0.02 and
			// _time 0.5 give 0.04, so the tween takes 25 steps.
			float lvDeltaTime = Time.fixedDeltaTime / _time;
			
			while(lvTime < endTime){
				while(isPause){ yield return new WaitForFixedUpdate(); }
				
				lvTime += lvDeltaTime;
				
				if(lvDeltaTime > endTime){ lvDeltaTime = endTime; }

				_target.localPosition = Vector3.Lerp(lvStart, _endPos, lvTime);

				yield return new WaitForFixedUpdate();
			}
			
			// Lerp clamps its parameter at 1, and this assignment lands exactly on the end value
			// even when the last step overshoots.
			_target.localPosition = _endPos;
		}
		
		public IEnumerator ScaleTo(Transform _target, Vector3 _endScale, float _time, bool _afterInactive = false){
			float lvTime = 0.0f;
			Vector3 lvStart = _target.localScale;
			float lvDeltaTime = Time.fixedDeltaTime / _time;
			
			while(lvTime < endTime){
				while(isPause){ yield return new WaitForFixedUpdate(); }
				
				lvTime += lvDeltaTime;
				
				if(lvDeltaTime > endTime){ lvDeltaTime = endTime; }
				
				_target.localScale = Vector3.Lerp(lvStart, _endScale, lvTime);
				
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
			float lvDeltaTime = Time.fixedDeltaTime / _time;
			
			while(lvTime < endTime){
				while(isPause){ yield return new WaitForFixedUpdate(); }
				
				lvTime += lvDeltaTime;
				
				if(lvDeltaTime > endTime){ lvDeltaTime = endTime; }
				
				_target.color = Vector4.Lerp(lvStart, _endColor, lvTime);
				
				yield return new WaitForFixedUpdate();
			}
			
			_target.color = _endColor;
		}
	}
}
