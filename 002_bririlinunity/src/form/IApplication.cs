using System;
using System.Collections.Generic;
using System.Threading;

namespace bririlin.unity.form
{
	/// <summary>
	/// The running application: its form manager, its screen and a queue of work for the UI
	/// thread, which the host runs once a frame.
	/// </summary>
	public abstract class IApplication
	{
		private static IApplication current_;

		private readonly Queue<Action> uiQueue_ = new Queue<Action>();
		private readonly int uiThread_;
		protected int orientation_;

		protected IApplication()
		{
			current_ = this;
			uiThread_ = Thread.CurrentThread.ManagedThreadId;
		}

		public static IApplication GetCurrentApp()
		{
			return current_;
		}

		public abstract FormManagerBase GetFormManager();

		public abstract string GetPackageName();

		public int GetWidth()
		{
			return UnityEngine.Screen.width;
		}

		public int GetHeight()
		{
			return UnityEngine.Screen.height;
		}

		/// <summary>Game-to-screen scale of the main view, in percent.</summary>
		public float GetScaleRatio()
		{
			return bririlin.unity.surface.SurfaceManagerBase.CurrentSurface.GetScaleRatio();
		}

		public int GetOrientation()
		{
			return orientation_;
		}

		/// <summary>Runs action on the UI thread; with wait, returns only once it has run.</summary>
		public void RunOnUiThread(Action action, bool wait)
		{
			if (Thread.CurrentThread.ManagedThreadId == uiThread_) {
				action();
				return;
			}
			ManualResetEventSlim done = new ManualResetEventSlim();
			lock (uiQueue_) {
				uiQueue_.Enqueue(delegate() { try { action(); } finally { done.Set(); } });
			}
			if (wait) {
				done.Wait();
			}
		}

		/// <summary>Runs the queued UI work; the host calls it each frame.</summary>
		public void RunUiQueue()
		{
			while (true) {
				Action work;
				lock (uiQueue_) {
					if (uiQueue_.Count == 0) {
						return;
					}
					work = uiQueue_.Dequeue();
				}
				work();
			}
		}
	}
}
