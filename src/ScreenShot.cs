/*
 * Lazily created singleton that captures the screen to files and hands each path to a callback.
 * Take captures the full screen and reports its path after a fixed delay. TakeRect reads a
 * rectangle of the rendered frame and writes it as a PNG to a fixed file. It reports the path once
 * the file exists, or null if it times out.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenShot : MonoBehaviour
{
	string fileNameNormal = "screenShotNormal.png";
	string fileNameRect = "screenShotRect.png";
	private static ScreenShot _instance;

	public static ScreenShot Instance {
		get {
			if (_instance == null)
			{
				_instance = new GameObject("ScreenShot").AddComponent<ScreenShot>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

    public void Take(System.Action<string> callback) {
		StartCoroutine(_takePicture((path) => {
			callback(path);
		}));
	}

	IEnumerator _takePicture(System.Action<string> callback) {
		ScreenCapture.CaptureScreenshot(fileNameNormal);

		// The path is returned after 0.7 seconds without checking that the file exists.
		yield return new WaitForSeconds(0.7f);

		callback(this._getNormalScreenShotPath());
	}

	public void TakeRect(Rect rect,System.Action<string> callback) {
		StartCoroutine(_takeRect(rect, (path) => {
			Debug.Log("path:" + path);
			callback(path);
		}));
	}

	IEnumerator _takeRect(Rect rect, System.Action<string> callback)
	{
		// ReadPixels must run after rendering finishes, so the read waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame();
		// The rectangle size is truncated to whole pixels.
		Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		tex.ReadPixels(rect,0,0);
		tex.Apply();

		// PNG保存
		var pngData = tex.EncodeToPNG();
		Destroy(tex);
		var screenShotPath = this._getRectScreenShotPath();

		// The previous file is removed and waited out first, so the existence check after writing
		// cannot pick up an old capture.
		File.Delete(screenShotPath);
		while(true){
			if(File.Exists(screenShotPath)){
				yield return null;
			}else{
				break;
			}
		}

		File.WriteAllBytes(screenShotPath, pngData);

		// Waits up to 0.5 seconds of frame time for the file to appear. Past that, the callback
		// gets null.
		float timer = 0;
		for(;;){
			if(File.Exists(screenShotPath)){
				callback(screenShotPath);
				break;
			}else{
				timer += Time.deltaTime;
				if(timer > 0.5f){
					callback(null);
					break;
				}
				yield return null;
			}
		}
	}

	string _getNormalScreenShotPath(){
		return Application.persistentDataPath + "/" + fileNameNormal;
	}

	string _getRectScreenShotPath(){
		return Application.persistentDataPath + "/" + fileNameRect;
	}
}
