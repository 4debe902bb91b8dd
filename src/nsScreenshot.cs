/*
 * Captures the current screen as a PNG and writes it to a timestamped file. On Android it uses the
 * shared Pictures folder if that folder exists; otherwise it uses persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using System.IO;

namespace GALVETIX{
	public class nsScreenshot : nsMonoSingleton<nsScreenshot>{

		public void TakeScreenshotWithSave(){ StartCoroutine(TakeScreenshotWithSaveCoroutine()); }
	
		private IEnumerator TakeScreenshotWithSaveCoroutine(){
			// ReadPixels needs the finished frame, so the capture waits for the end of the frame.
			yield return new WaitForEndOfFrame();
		
			int width = Screen.width;
			int height = Screen.height;
			Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			tex.Apply();

			byte[] screenshot = tex.EncodeToPNG();
			Destroy(tex);
			string basicPath = Application.persistentDataPath;
						
			if(Application.platform == RuntimePlatform.Android && Directory.Exists("/storage/sdcard0/Pictures")){
				basicPath = "/storage/sdcard0/Pictures";
			}

			if(Directory.Exists(basicPath + "/bOingbOing").Equals(false)){
				Directory.CreateDirectory(basicPath + "/bOingbOing");
			}
			
			// Names have one-second resolution, so a second capture within the same second
			// replaces the earlier file.
			string filePath = string.Format("{0}/bOingbOing/{1}.png", basicPath, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
			
			Debug.Log(filePath);
			File.WriteAllBytes(filePath, screenshot);
		}
	}
}
