/*
 * Shows smoothed frame time and FPS in a Text on the same object; updates stop while nsMain is
 * paused.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace GALVETIX{
	public class nsUShowFPS : MonoBehaviour{
		private nsMain iMain = null;
		private float deltaTime = 0f;
		private float msec = 0f;
		private float fps = 0f;
		private Text text = null;
		
		void Awake(){
			iMain = nsMain.Instance;
			text = GetComponent<Text>();
			
			if(text != null){
				StartCoroutine(MainCoroutine());
			}		
		}
		
		IEnumerator MainCoroutine(){
			while(true){
				// Moves 10% toward the latest delta: from 0.020 with a 0.030 frame it becomes
				// 0.021, shown as 21.0 ms (48 fps).
				deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
				msec = deltaTime * 1000.0f;
				fps = 1.0f / deltaTime;
				
				text.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
				
				yield return iMain.OnlyNull();
			}		
		}
	}
}
