/*
 * Holds a shared pause flag and timing helpers for coroutines. On enable it starts a loop that
 * calls mainLoopCallback once every frame seconds and a counter that ticks once per second. Sync
 * and OnlyNull return waits that other coroutines yield, so those coroutines halt while IsPause is
 * true.
 */
using UnityEngine;
using System.Collections;

namespace GALVETIX{
	public class nsMain : nsMonoSingleton<nsMain>{
		public delegate void MainLoopCallback();
				
		private bool isPause = false;
		private bool isFrameControl = false;
		private ulong mainSecondTime = 0;
		
		/// <summary>
		/// Callback period and frame-control wait in seconds, about 30 per second by default;
		/// SetFrameControl replaces it.
		/// </summary>
		private float frame = 0.033333f;
		
		/* 맴버 변수 */
		private WaitForFixedUpdate fixedUpdate = new WaitForFixedUpdate();
		private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
		public MainLoopCallback mainLoopCallback;

		private nsMain(){ }

		public bool IsPause{ get { return isPause; } set { isPause = value; } }

		void OnEnable(){
			StartCoroutine(MainLoop());
			StartCoroutine(MainSecondTimer());
		}

		/* 1 Frame 마다 mainLoopCallback 호출 */
		IEnumerator MainLoop(){
			while(true){
				if(mainLoopCallback != null){ mainLoopCallback(); }
				
				// A new WaitForSeconds is built on each pass, so a period changed by
				// SetFrameControl applies from the next wait.
				yield return new WaitForSeconds(frame);
			}
		}
				
		IEnumerator MainSecondTimer(){
			WaitForSeconds lvWFS = new WaitForSeconds(1f);
			
			while(true){
				yield return lvWFS;
				
				mainSecondTime++;
			}
		}
						
		/****************************************************************************************************/
		/*!
		 * brief: Coroutine 맵핑 및 Pause 기능
		 * return: Coroutine
		 * parameter _time: 쓰레드가 블록되는 시간, 0초 이하의 값을 입력하면 1 Frame Skip
		 * 사용 예: this.transform.localPosition = Vector3.Lerp(시작위치, 끝위치, 시간);
		 			yield return mainComponent.Sync();
		*/
		public Coroutine Sync(float _time = -1.0f){
		
			if(isPause.Equals(true)){ return StartCoroutine(PauseCoroutine()); }
			
			// With frame control on, a non-positive _time still waits one frame period instead of
			// returning null.
			if(isFrameControl.Equals(true)){
				
				if(_time > 0.0f){ return StartCoroutine(WaitCoroutine(_time)); }
				
				return StartCoroutine(WaitCoroutine(frame));
			}
			
			if(_time > 0.0f){ return StartCoroutine(WaitCoroutine(_time)); }

			// Null makes the caller's yield wait a single frame.
			return null;
		}

		IEnumerator PauseCoroutine(){
			while(isPause.Equals(true)){ yield return fixedUpdate; }
			
			yield return waitForEndOfFrame;
		}
				
		IEnumerator WaitCoroutine(float _time){
			float timer = 0.0f;
			
			// Time passed while paused is not counted, so a wait stretches across any pause. With
			// <=, the wait ends only after timer exceeds _time.
			while(timer <= _time){
				if(isPause.Equals(false)){ timer += Time.deltaTime; }
				
				yield return null;
			}
		}
		
		public void SetFrameControl(bool _value, float _frame = 60f){
			isFrameControl = _value;
			// Stores a period, not a rate: _frame 60 gives about 0.0167 seconds, which also
			// changes the MainLoop interval.
			frame = 1f / _frame;
		}
				
		public Coroutine OnlyNull(){ if(isPause.Equals(true)){ return StartCoroutine(PauseCoroutine()); }
			return null;
		}
		
		/****************************************************************************************************/
	}
}
