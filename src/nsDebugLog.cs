/*
 * Draws every string passed to AddLog as red text over the whole screen, each on its own line.
 */
using UnityEngine;

namespace GALVETIX{
	public class nsDebugLog : nsMonoSingleton<nsDebugLog>{
		private GUIStyle style;
		private string debugStr;

		void Awake(){
			style = new GUIStyle();
			style.normal.textColor = Color.red;
		}

		void OnGUI(){
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), debugStr, style);
		}

		public void AddLog(string _log){
			debugStr += "\n" + _log;
		}
	}
}
