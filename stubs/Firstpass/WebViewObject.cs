// Stand-in for the gree/unity-webview plug-in's WebViewObject: it prints what it is asked, keeps
// the pages it loaded as its history, and reports a page loaded on the next frame, as the real
// view does once the page arrives.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private Action<string> loaded_;
	private readonly List<string> history_ = new List<string>();
	private string loading_;
	private bool visible_;

	public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> httpErr, Action<string> ld, bool enableWKWebView, int wkContentMode, Action<string> started, Action<string> hooked)
	{
		loaded_ = ld;
	}

	public void LoadURL(string url)
	{
		Console.WriteLine("[web view] " + url);
		history_.Add(url);
		loading_ = url;
	}

	void Update()
	{
		if (loading_ != null && loaded_ != null) {
			string url = loading_;
			loading_ = null;
			loaded_(url);
		}
	}

	public void SetMargins(int left, int top, int right, int bottom, bool relative)
	{
	}

	public bool GetVisibility()
	{
		return visible_;
	}

	public void SetVisibility(bool visible)
	{
		visible_ = visible;
	}

	public bool CanGoBack()
	{
		return history_.Count > 1;
	}

	public void GoBack()
	{
		history_.RemoveAt(history_.Count - 1);
		Console.WriteLine("[web view] back to " + history_[history_.Count - 1]);
	}
}
