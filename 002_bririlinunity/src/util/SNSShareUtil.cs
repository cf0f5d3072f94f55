/*
 * Shares text, a URL and optionally a screenshot image through the plugin's share chooser. The
 * public methods turn empty arguments into "" and pass text through Language.LT, replacing "<br>"
 * with newlines. Share then creates a temporary GameObject to run a coroutine, which waits for any
 * image file, shows the chooser and destroys the host. The public screenshot method only runs the
 * callback; the capture path is kept in a private method.
 */
using UnityEngine;
using System; 
using System.Collections;
using System.Collections.Generic;
using bririlin.unity;
using bririlin.unity.form;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.native ;
using bririlin.common.cfg;
using java.lang;
namespace bririlin.unity.util {
	public static class SNSShareUtil {
		
		public delegate void OnCaptureCompleted() ;
		
		/** テキストをシェアする */
		public static void ShareText(string text, string url) {
			text = string.IsNullOrEmpty(text) ? "" : Language.LT(text).Replace("<br>", "\n");
			url  = string.IsNullOrEmpty(url)  ? "" : url;
			Share(text, url);
		}
	
		/** スクリーンショットをシェアする */
		public static void ShareScreenshot(string text, string url, OnCaptureCompleted method = null) {
			Log.Info("ストレージにアクセス出来ないのでこの機能は廃止中");
			// No share happens here: after a 2000 ms sleep on a background thread, the callback is
			// run on the UI thread.
			JThread thread = new JThread(delegate() {
				JThread.Sleep(2000);
				IApplication.GetCurrentApp().RunOnUiThread(delegate() {
					if (method != null) method();
				}, true);
			}); thread.Start();
		}
		private static void ShareScreenshot2(string text, string url, OnCaptureCompleted method = null) {
			text = string.IsNullOrEmpty(text) ? "" : Language.LT(text).Replace("<br>", "\n");
			url  = string.IsNullOrEmpty(url)  ? "" : url;
			// SD に保存しないようキャプチャディレクトリを削除
			BririlinPlugin.DeleteTmpCaptureDirectory();
			bool includeForeground  = false;
			FormManagerBase.GetInstance().Capture(SurfaceManagerBase.CurrentSurface, 
												  GetCaptureTables(), 
												  (string[] files) =>  {
				// The callback runs before the file list is checked, so it fires even when the
				// capture returns no files.
				if (method != null) method();
				if (files == null || files.Length < 1) return;
				string fileName = files[0];
				string textureUrl = fileName;
				string filePath = Application.persistentDataPath;
				// "/Android/data/<パッケージ名>/files"を除いた部分
				filePath = filePath.Substring(0, filePath.IndexOf("/Android"));
				filePath += "/welmelia/";
				textureUrl = filePath + fileName;
				if (Config.PRINT) Log.Println("[SNSShareUtil.ShareScreenshot] textureUrl = " + textureUrl);
				Share(text, url, textureUrl);
			}, includeForeground, true);
		}

		/** シェアを開始する */
		private static void Share(string text, string url, string imagePath = null) {
			// A coroutine needs a MonoBehaviour to run on, so a new host object is created for
			// each share.
			GameObject host = new GameObject("SNSShare");
			ShareBehaviour behaviour = host.AddComponent<ShareBehaviour>();
			behaviour.StartCoroutine(Share(host, text, url, imagePath));
		}
		private static IEnumerator Share(GameObject host, string text, string url, string imagePath = null) {
			if (imagePath != null) {
				// 画像ファイルが出来上がるまで待機
				do {
					// Checks at the end of each frame until the image file exists on disk.
					yield return new WaitForEndOfFrame();
				} while (!System.IO.File.Exists(imagePath));
				// 作成待ちの場合は表示まで待機
				yield return new WaitForEndOfFrame();
			}
			BririlinPlugin.ShowShareChooser(text, url, imagePath);
			// The host is destroyed only after the chooser has been called.
			MonoBehaviour.Destroy(host);
		}

		/** キャプチャ対象の追加 */
		private static string[] GetCaptureTables() {
			Canvas canvas = Canvas.GetInstance();
			int width = canvas.GetWidth();
			int height = canvas.GetHeight();
			// For a 1080 by 1920 canvas, this gives the single entry
			// "1080:1920,_share_screenshot".
			return new string[] {
				width + ":" + height + ",_share_screenshot"
			};
		}
		
		/** シェアを行うための MonoBehaviour */
		private class ShareBehaviour : MonoBehaviour {
		}
	
	}
	
}
