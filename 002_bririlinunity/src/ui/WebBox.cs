/*
 * Shows a web page over the game and reports load results and page messages back through
 * delegates. The backend is chosen from Config.UNITY_EDITOR and WebBoxFlags. In the editor,
 * LoadUrl starts an external process through Dialog.ShowUnityDialog, and a JThread reads its
 * standard output. With the Gree flag, a WebViewObject component is created and driven by
 * reflection. Otherwise the static WebBoxPlugin calls do the work, or WebBoxPluginOld with the Old
 * flag. The static WebList is shared by all boxes: in the editor it gives each box a color key
 * that is passed to its process, and the Gree path adds its boxes with key 0. A box is made by
 * Create or the constructor, placed by SetViewRect, loaded by LoadUrl and ended by Dispose, after
 * which IsDispose stays true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

using Process = System.Diagnostics.Process;
using global::native;
using bririlin.common.cfg;
using bririlin.unity.type;
using java.lang;

namespace bririlin.unity.ui
{
public class WebBox : IDisposable
{
	/// <summary>
	/// Editor rows are freed by setting Value to null rather than removed, so a row and its color
	/// key stay in place for the next box. Gree entries are removed outright.
	/// </summary>
	internal static List<KeyValuePair<int,WebBox>> WebList{get; private set;} = new List<KeyValuePair<int,WebBox>>();
	/// <summary>WebView終了時に呼ばれるコールバック</summary>
	public delegate void OnWebViewClosed();

	/// <summary> URL読み込み失敗</summary>
	public delegate void OnLoadFailureDelegate(string url);
	/// <summary> URL読み込み成功</summary>
	public delegate void OnLoadSuccessDelegate(string url);
	/// <summary> JSから呼ばれたメソッド</summary>
	public delegate void OnMessageDelegate(string msg);

	/// <summary> ローディング状態</summary>
	public enum LoadingStates
	{
		None = 0,
		Loading = 1,
		Success = 2,
		Failure = 3,
	}

	/// <summary> UnityからWebViewを閉じたことを通知するコールバック</summary>
	private class WebBoxBehaviour : MonoBehaviour
	{
		/// <summary> コールバック用変数</summary>
		public OnWebViewClosed Callback;
		
		/// <summary> WebBoxからの参照</summary>
		public WebBox WebBox;
		
		/// <summary> WebViewが終了したときに呼ばれる</summary>
		private void OnWebViewClose(string message)
		{
			// コールバック
			if (Callback != null)
			{
				// The close callback runs before the host object is destroyed and the box
				// disposed.
				Callback();
			}
			
			// Dispose
			Destroy(this.gameObject);
			WebBox.Dispose();
		}
	}
	
	/// <summary> ネイティブビューのデータ保存用</summary>
	internal bririlin.unity.surface.SurfaceBase DisplaySurface{get; private set;}
	internal bririlin.unity.type.Rect DisplayRect{get; private set;}
	internal string Url{get; private set;}
	private bool Visibility{get; set;}
	internal Process Process{get; private set;}

	/// <summary>
	/// ロード中はビューを非表示にします
	/// </summary>
	public bool InvisibleLoading{get; set;}

	/// <summary>
	/// ロード中はビューを非表示にします（InvisibleLoadingと同様）
	/// </summary>
	public bool ShowProgress{get; set;}
	
	/// <summary> ネイティブビューがローディング状態を取得できる変数 </summary>
	public LoadingStates LoadingState{get; private set;}
	/// <summary>
	/// Starts true and is cleared for the Old and Gree flags. In the editor it decides between a
	/// pausing, self-disposing dialog and a plain one.
	/// </summary>
	internal bool Fullscreen{get; set;} = true;

	/// <summary>ネイティブビュー読込み成功時に呼ばれるデリゲートメンバ</summary>
	public OnLoadSuccessDelegate OnLoadSuccess{get; set;}
	/// <summary>ネイティブビュー読込み失敗時に呼ばれるデリゲートメンバ</summary>
	public OnLoadFailureDelegate OnLoadFailure{get; set;}
	/// <summary>JSからのメッセージ受信時に呼ばれるデリゲートメンバ</summary>
	public OnMessageDelegate OnMessage{get; set;}

	private WebBoxBehaviour behaviour_;

	private WebBoxFlags flag_;

	/// <summary>
	/// Set only on the Gree path and cleared by Dispose. The component's type is known only through
	/// reflection.
	/// </summary>
	private GameObject greeGameObject_;
	private UnityEngine.Component greeWebViewObject_;
	private const string GREE_NAME = "WebViewObject";

	private static bool IsOld(WebBoxFlags flag)
	{
		return WebBoxFlagsExtension.HasFlag(flag, WebBoxFlags.Old);
	}

	private static bool IsGree(WebBoxFlags flag)
	{
		return WebBoxFlagsExtension.HasFlag(flag, WebBoxFlags.Gree);
	}

	public bool IsGree()
	{
		return WebBoxFlagsExtension.HasFlag(flag_, WebBoxFlags.Gree);
	}

	/// <summary>
	/// Outside the editor and without the Gree flag, the plugin's Create must succeed, or null is
	/// returned. The constructor then calls the same Create a second time.
	/// </summary>
	public static WebBox Create(OnWebViewClosed callback = null, WebBoxFlags flag = WebBoxFlags.None)
	{
		if (!Config.UNITY_EDITOR && !IsGree(flag) && !(IsOld(flag) ? WebBoxPluginOld.Create() : WebBoxPlugin.Create()))
		{
			return null;
		}
		// The constructor sets the box up for its flag, the Gree view included.
		return new WebBox(callback, flag);
	}

	public WebBox(OnWebViewClosed callback = null, WebBoxFlags flag = WebBoxFlags.None)
	{
		// The first surface supplies the default rectangle. ElementAt throws if the surface list
		// is empty.
		var surface = bririlin.unity.ui.Canvas.GetInstance().GetSurfaceManager().GetSurfaceList().ElementAt(0);
		DisplayRect = new bririlin.unity.type.Rect(surface.GetX(), surface.GetY(), surface.GetWidth(), surface.GetHeight());
		DisplaySurface = null;

		if (IsOld(flag) || IsGree(flag))
		{
			Fullscreen = false;
		}

	    this.flag_ = flag;
	    
		if (!Config.UNITY_EDITOR)
		{
			if (IsGree(flag))
			{
				GameObject go = new GameObject("WebViewObject");
				// The component type is looked up by name in the Assembly-CSharp-firstpass
				// assembly and added by reflection. Because of the early return, this path keeps
				// no WebBoxBehaviour and does not store callback.
				System.Type type = System.Reflection.Assembly.Load("Assembly-CSharp-firstpass").GetType("WebViewObject");
				greeGameObject_ = go;
				greeWebViewObject_ = go.AddComponent(type);
				this.SetViewRect(surface, 0, 0, surface.GetGameWidth(), surface.GetGameHeight());
				return;
			}
				
			GameObject instance = new GameObject("WebBox");
			// The behaviour holds the close callback and a back-reference, so its OnWebViewClose
			// can run the callback and dispose this box.
			behaviour_ = instance.AddComponent<WebBoxBehaviour>();
			behaviour_.Callback = callback;
			behaviour_.WebBox = this;

			if (IsOld(flag))
			{
			    WebBoxPluginOld.Create();
			}
			else
			{
			    WebBoxPlugin.Create();
			}
		}
	}

	public void SetViewRect(bririlin.unity.surface.SurfaceBase surface, int x, int y, int width, int height)
	{
		SetViewRect(null, surface, x, y, width, height);
	}

	/// <summary>
	/// ビューの描画位置、サイズを設定。
	/// </summary>
	/// <param name="g">指定された情報を加工するために使用するグラフィックスオブジェクト</param>
	/// <param name="surface">描画位置、サイズが基準とするサーフェス</param>
	/// <param name="x">描画位置X座標</param>
	/// <param name="y">描画位置Y座標</param>
	/// <param name="width">ビュー横幅</param>
	/// <param name="height">ビュー高さ</param>
	public void SetViewRect(Graphics g, bririlin.unity.surface.SurfaceBase surface, int x, int y, int width, int height)
	{
		if (g != null)
		{
			// The graphics origin shifts the rectangle before scaling.
			x += g.GetOriginX();
			y += g.GetOriginY();
		}

		// 各パラメータをUnity上の表示位置に変換

		// サーフェス基準
		if (surface != null)
		{
			// GetScaleRatio is treated as a percentage, and the surface offset is added: x = 10 at
			// ratio 150 on a surface at X 20 gives 20 + 15 = 35. The 0.01 keeps products that
			// float arithmetic leaves just under a whole number from truncating one pixel short.
			x = surface.GetX() +	(int)((x * surface.GetScaleRatio() / 100.0f) + 0.01f);
			y = surface.GetY() +	(int)((y * surface.GetScaleRatio() / 100.0f) + 0.01f);
			width =					(int)((width * surface.GetScaleRatio() / 100.0f) + 0.01f);
			height =				(int)((height * surface.GetScaleRatio() / 100.0f) + 0.01f);
		}

		//[ Display情報保存用 ]
		// （ビュー状態保存用）
		DisplaySurface = surface;
		// Saved in the editor too, where no native view moves. UpdateGreeMargin reads it back.
		DisplayRect = new bririlin.unity.type.Rect(x, y, width, height);
		
		if (!Config.UNITY_EDITOR)
		{
			if (IsGree(flag_))
			{
				UpdateGreeMargin();
				return;
			}
			else if (IsOld(flag_))
			{
			    WebBoxPluginOld.SetViewRect(x, y, width, height);
			}
			else
			{
			    WebBoxPlugin.SetViewRect(x, y, width, height);
			}
		}
	}

	private void UpdateGreeMargin()
	{
		if (greeWebViewObject_ == null)
		{
			return;
		}
		var t = greeWebViewObject_.GetType();
		var mi = t.GetMethod("SetMargins", BindingFlags.Instance | BindingFlags.Public);
		var dr = DisplayRect;
		// The rectangle becomes distances from each screen edge. On a 1080x1920 screen, a rect
		// whose Left, Top, Right and Bottom are 0, 100, 1080 and 1820 gives margins of 0, 100, 0
		// and 100.
		mi.Invoke(greeWebViewObject_, new object[] { dr.Left, dr.Top, UnityEngine.Screen.width-dr.Right, UnityEngine.Screen.height-dr.Bottom, false });
	}

	//[ ビュー制御判定メソッド ]
	public void LoadUrl(string url)
	{
		if (url.Contains("http://"))
		{
			url = url.Replace("http://", "https://");
		}
		this.Url = url;
		if (Config.UNITY_EDITOR)
		{
			if (InvisibleLoading || ShowProgress)
			{
				SetVisible(false);
			}
			else
			{
				SetVisible(true);
			}
			// ローディング状態をLoadingに
			this.LoadingState = WebBox.LoadingStates.Loading;

			// A repeat load in the editor first stops the previous reader thread and kills the
			// previous process, ignoring any error from the interrupt.
			if (th_ != null)
			{
				try
				{
					th_.Interrupt();
				}
				catch { }
				th_ = null;
			}

			// プロセス殺す
			if (this.Process != null && !this.Process.HasExited)
			{
				this.Process.Kill();
			}
			this.Process = null;

			// The slot search takes this box's own row first, then a row freed by Dispose, and
			// only then appends a new row. The first appended key is built from 255, 254, 253 and
			// the next from 255, 254, 252.
			int row = -1;
			for(int i = 0; i < WebList.Count; i++)
			{
				if(WebList[i].Value == this)
				{
					row = i;
					break;
				}
			}
			if(row == -1)
			{
				for(int i = 0; i < WebList.Count; i++)
				{
					if(WebList[i].Value == null)
					{
						row = i;
						break;
					}
				}
			}
			if(row == -1)
			{
				var key = Graphics.GetColorOfRGB(255, 254, 253-WebList.Count);
				WebList.Add(new KeyValuePair<int, WebBox>(key, this));
				row = WebList.Count-1;
			}
			else if(WebList[row].Value == null)
			{
				WebList[row] = new KeyValuePair<int, WebBox>(WebList[row].Key, this);
			}
			var rgb = Graphics.GetColorElements(WebList[row].Key);
			// The key's R, G and B components are passed to the process as comma-separated text.
			string color = rgb.R + "," + rgb.G + "," + rgb.B;
			
			// プロセスを起こす
			if (Fullscreen)
			{
				// Fullscreen pauses the forms until the dialog's result callback, which unpauses
				// them and disposes this box. The non-fullscreen call registers no result
				// callback.
				bririlin.unity.form.FormManagerBase.GetInstance().SetPause(true);
				bririlin.unity.native.util.Dialog.ShowUnityDialog((result) =>
				{
					bririlin.unity.form.FormManagerBase.GetInstance().SetPause(false);
					Dispose();
				}, "web", 1, color, Url);
				this.Process = bririlin.unity.native.util.Dialog.LastProcess;
			}
			else
			{
				bririlin.unity.native.util.Dialog.ShowUnityDialog("web", 0, color, Url);
				this.Process = bririlin.unity.native.util.Dialog.LastProcess;
			}
			// 標準出力を受け取るスレッドを起こす
			Process process = this.Process;
			this.th_ = new JThread(() => WebEventHandler(process));
			this.th_.Start();
			return;
		}
        if (IsGree(flag_))
		{
			var t = greeWebViewObject_.GetType();
			// ローディング状態をLoadingに
			this.LoadingState = WebBox.LoadingStates.Loading;
			var mi = t.GetMethod("Init", BindingFlags.Instance | BindingFlags.Public);
			// Arguments are positional and must match the component's Init parameters. OnJS,
			// OnError and OnLoaded are passed as Action<string> in the first, fourth and sixth
			// places. Each call runs Init again and adds another WebList entry; Dispose removes
			// all of these entries together.
			mi.Invoke(greeWebViewObject_, new object[] {
				new Action<string>(this.OnJS),
				false,
				"",
				new Action<string>(this.OnError),
				null,
				new Action<string>(this.OnLoaded),
				true,
				0,
				null,
				null
			});

			mi = t.GetMethod("LoadURL", BindingFlags.Instance | BindingFlags.Public);
			mi.Invoke(greeWebViewObject_, new object[]{Url});
			UpdateGreeMargin();
			if (InvisibleLoading || ShowProgress)
			{
				SetVisible(false);
			}
			else
			{
				SetVisible(true);
			}
			WebList.Add(new KeyValuePair<int, WebBox>(0, this));
		}
		else if (IsOld(flag_))
		{
		    WebBoxPluginOld.LoadUrl(url);
		    // These backends report Success at once instead of waiting for a load event.
		    LoadingState = LoadingStates.Success;
		}
		else
		{
		    WebBoxPlugin.LoadUrl(url);
		    LoadingState = LoadingStates.Success;
		}
	}

	/// <summary> 標準出力からURLの読み込み結果を受け取る</summary>
	private void WebEventHandler(Process process)
	{
		// Each message is the bytes up to a 0 byte, decoded as UTF-8. Its first character picks
		// the handler and the rest becomes the argument, so "1page" followed by 0 calls
		// OnLoaded("page"). The handlers, and the delegates they invoke, run on this reader
		// thread. A read of -1 waits 10 ms, and the loop ends when the process exits. Any
		// exception outside a handler ends the thread silently.
		MemoryStream stream = new MemoryStream();
		try
		{
			while (!process.HasExited)
			{
				int c = process.StandardOutput.BaseStream.ReadByte();
				if (c == -1)
				{
					System.Threading.Thread.Sleep(10);
				}
				else if(c == 0){
					string message = Encoding.UTF8.GetString(stream.ToArray());
					stream = new MemoryStream();
					if(message.Length > 0)
					{
						// A callback that throws is reported, and the reader goes on to the next
						// message.
						try
						{
							if(message[0] == '0')
							{
								this.OnError(message.Substring(1));
							}
							if(message[0] == '1')
							{
								this.OnLoaded(message.Substring(1));
							}
							if(message[0] == '2')
							{
								this.OnJS(message.Substring(1));
							}
						}
						catch (System.Exception e)
						{
							bririlin.unity.util.Log.Info("WebBox callback failed", e);
						}
					}
				}
				else
				{
					stream.WriteByte((byte)c);
				}
			}
		}
		catch
		{
			
		}
	}

	/// <summary> ローディングの完了を受け取るメソッド</summary>
	private void OnLoaded(string url)
	{
		// Only the first result of a load counts: once LoadingState has left Loading, later load
		// or error events are ignored. The view is shown after OnLoadSuccess runs, which undoes
		// any hiding from InvisibleLoading or ShowProgress.
		if (this.LoadingState == WebBox.LoadingStates.Loading)
		{
			// ローディング状態をSuccessに
			this.LoadingState = WebBox.LoadingStates.Success;
			if (this.OnLoadSuccess != null)
			{
				this.OnLoadSuccess(url);
			}
			SetVisible(true);
		}
	}

	/// <summary> ローディングのエラーを受け取るメソッド</summary>
	private void OnError(string url)
	{
		// Failure leaves the view's visibility as it was.
		if (this.LoadingState == WebBox.LoadingStates.Loading)
		{
			// ローディング状態をFailureに
			this.LoadingState = WebBox.LoadingStates.Failure;
			if (this.OnLoadFailure != null)
			{
				this.OnLoadFailure(url);
			}
		}
	}

	private void OnJS(string message)
	{
		// A message of the form key@value is checked for its key. The key jump, in any letter
		// case, opens val in the browser and is not forwarded, so "Jump@page" calls
		// OpenBrowser("page"). Any other message goes to OnMessage whole, prefix included.
		int index = message.IndexOf('@');
		if(index == -1)
		{
			if(OnMessage != null)
			{
				OnMessage(message);
			}
			return;
		}
		var key = message.Substring(0, index).ToLower();
		var val = message.Substring(index + 1);
		if(key == "jump")
		{
			Canvas.OpenBrowser(val);
			return;
		}
		if(OnMessage != null)
		{
			OnMessage(message);
		}
	}
	
	public void Dispose()
	{
		// disposed_ is never reset, so repeat calls, for example from both Back and the close
		// behaviour, do nothing.
		if(disposed_)
		{
			return;
		}
		disposed_ = true;
		if (Config.UNITY_EDITOR)
		{
			Visibility = false;
			if (this.Process != null)
			{
				// Errors from Kill, such as for an exited process, are swallowed. The reader
				// thread is not interrupted; its loop stops once the process reports that it has
				// exited.
				try
				{
					this.Process.Kill();
				}
				catch { }
			}
			this.Process = null;
			for (int i = 0; i < WebList.Count; i++)
			{
				if (WebList[i].Value == this)
				{
					// The row keeps its key so a later box can reuse it.
					WebList[i] = new KeyValuePair<int, WebBox>(WebList[i].Key, null);
				}
			}
			return;
		}
		if (IsGree(flag_))
		{
			if (greeGameObject_ != null)
			{
				SetVisible(false);
				UnityEngine.Object.Destroy(greeWebViewObject_);
				UnityEngine.Object.Destroy(greeGameObject_.gameObject);
				greeWebViewObject_ = null;
				greeGameObject_ = null;
			}
			// Walks backward so RemoveAt skips no entries when this box was added more than once.
			for(int i = WebList.Count-1; i >= 0; i--)
			{
				if(WebList[i].Value == this)
				{
					WebList.RemoveAt(i);
				}
			}
		}
		else if (IsOld(flag_))
		{
		    WebBoxPluginOld.Dispose();
		}
		else
		{
		    WebBoxPlugin.Dispose();
		}
		// behaviour_ is set only on the plugin paths outside the editor.
		if (behaviour_ != null)
		{
			UnityEngine.Object.Destroy(behaviour_.gameObject);
			behaviour_ = null;
		}
	}
    /// <summary>
    /// 表示状態を取得
    /// </summary>
    public bool Visible()
    {
		if (Config.UNITY_EDITOR)
		{
			// The editor has no view to ask, so this returns the last value passed to SetVisible.
			return Visibility;
		}
        if (IsGree(flag_))
		{
			if (greeWebViewObject_ == null)
			{
				return false;
			}
			var t = greeWebViewObject_.GetType();
			var mi = t.GetMethod("GetVisibility", BindingFlags.Instance | BindingFlags.Public);
			return (bool)mi.Invoke(greeWebViewObject_, new System.Object[]{});
		}
		else if (IsOld(flag_))
		{
		    return WebBoxPluginOld.Visible();
		}
		return WebBoxPlugin.Visible();
    }

    /// <summary>
    /// 表示状態を設定
    /// </summary>
	public void SetVisible(bool visible)
	{
		if (!Config.UNITY_EDITOR)
		{
			if (IsGree(flag_))
			{
				if (greeWebViewObject_ != null)
				{
					var t = greeWebViewObject_.GetType();
					var mi = t.GetMethod("SetVisibility", BindingFlags.Instance | BindingFlags.Public);
					mi.Invoke(greeWebViewObject_, new System.Object[]{visible});
				}
			}
			else if (IsOld(flag_))
			{
			    WebBoxPluginOld.SetVisible(visible);
			}
			else
			{
			    WebBoxPlugin.SetVisible(visible);
			}
		}
		// Recorded on every path, though only the editor reads it back.
		Visibility = visible;
	}

    /// <summary>
    /// JavaScript有効フラグを設定
    /// </summary>
    public void SetJavaScriptEnabled(bool enabled)
    {
		if (!Config.UNITY_EDITOR)
		{
			if (IsGree(flag_))
			{
				// The Gree path and the editor both ignore the setting.
				return;
			}
			else if (IsOld(flag_))
			{
			    WebBoxPluginOld.SetJavaScriptEnabled(enabled);
			}
			else
			{
			    WebBoxPlugin.SetJavaScriptEnabled(enabled);
			}
		}
    }

    /// <summary>
    /// 認証WebViewを表示
    /// </summary>
    public static void OpenAuthWebView(string url, WebBoxFlags flag = WebBoxFlags.None)
    {
		if (!Config.UNITY_EDITOR)
		{
			if (IsGree(flag))
			{
				return;
			}
			else if (IsOld(flag))
			{
			    WebBoxPluginOld.OpenAuthWebView(url);
			}
			else
			{
			    WebBoxPlugin.OpenAuthWebView(url);
			}
		}
    }

    internal void Back()
    {
		if (IsDispose())
		{
			return;
		}
		// With the Gree view and page history available, Back navigates within the view. In every
		// other case, an empty history included, it closes the box.
		if (this.IsGree() && greeWebViewObject_ != null)
		{
			var t = greeWebViewObject_.GetType();
			var mi = t.GetMethod("CanGoBack", BindingFlags.Instance | BindingFlags.Public);
			if ((bool)mi.Invoke(greeWebViewObject_, null))
			{
				mi = t.GetMethod("GoBack", BindingFlags.Instance | BindingFlags.Public);
				mi.Invoke(greeWebViewObject_, null);
				return;
			}
		}
		Dispose();
    }
    /// <summary>
    /// Editor-only reader for the external process's output, replaced on each LoadUrl.
    /// </summary>
    private JThread th_;
    private bool disposed_ = false;
    public bool IsDispose()
    {
    	return disposed_;
    }
}
}
