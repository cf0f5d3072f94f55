using System;
using System.Collections.Generic;
using System.IO;
using bririlin.unity.panel;
using bririlin.unity.surface;
using bririlin.unity.ui;

namespace bririlin.unity.form
{
	/// <summary>
	/// The stack of forms and the frame loop. Update reads the input, starts a form that has just
	/// come on top (Init), routes taps to the top form's touch zones and soft labels, and updates
	/// it; Draw draws every form from the bottom up and then the top form's soft labels.
	/// </summary>
	public class FormManagerBase
	{
		private const int SOFT_LABEL_H = 16;

		private static FormManagerBase instance_;

		private readonly List<FormBase> forms_ = new List<FormBase>();
		private bool pause_;
		private int targetFps_ = 30;
		protected Graphics graphics_;

		protected FormManagerBase()
		{
			instance_ = this;
		}

		public static FormManagerBase GetInstance()
		{
			return instance_;
		}

		public void SetTargetFps(int fps)
		{
			targetFps_ = fps;
			UnityEngine.Application.targetFrameRate = fps;
		}

		public int GetTargetFps()
		{
			return targetFps_;
		}

		public void SetPause(bool pause)
		{
			pause_ = pause;
		}

		/// <summary>Pushes form; from a worker thread, on the UI thread, and returns once it is on the stack.</summary>
		public bool Push(FormBase form)
		{
			IApplication.GetCurrentApp().RunOnUiThread(delegate() {
				forms_.Add(form);
				form.alive_ = true;
			}, true);
			return true;
		}

		/// <summary>Puts form on the stack just above parent.</summary>
		public bool Push(FormBase parent, FormBase form)
		{
			int i = forms_.IndexOf(parent);
			if (i < 0 || i == forms_.Count - 1) {
				return Push(form);
			}
			forms_.Insert(i + 1, form);
			form.alive_ = true;
			return true;
		}

		/// <summary>Removes the top form.</summary>
		public bool Pop()
		{
			return forms_.Count > 0 && Pop(forms_[forms_.Count - 1]);
		}

		/// <summary>Removes form; if it was on top, the form below resumes.</summary>
		public bool Pop(FormBase form)
		{
			int i = forms_.IndexOf(form);
			if (i < 0) {
				return false;
			}
			forms_.RemoveAt(i);
			Finish(form);
			FormBase top = GetTopForm();
			if (i == forms_.Count && top != null && top.inited_) {
				top.Resume();
			}
			return true;
		}

		/// <summary>Makes next the only form on the stack: kept as it is with keep, else started anew (Init).</summary>
		public bool ChangeCurrentForm(FormBase next, bool keep)
		{
			foreach (FormBase f in forms_.ToArray()) {
				if (f != next || !keep) {
					forms_.Remove(f);
					Finish(f);
				}
			}
			if (next != null && forms_.Count == 0) {
				Push(next);
			} else if (next != null && next.inited_) {
				next.Resume();
			}
			return true;
		}

		public bool RemoveAllForms()
		{
			IApplication.GetCurrentApp().RunOnUiThread(delegate() { ChangeCurrentForm(null, false); }, true);
			return true;
		}

		private static void Finish(FormBase form)
		{
			form.alive_ = false;
			if (form.inited_) {
				form.inited_ = false;
				form.Finish();
			}
		}

		public FormBase GetTopForm()
		{
			return forms_.Count == 0 ? null : forms_[forms_.Count - 1];
		}

		public FormBase GetForm(int index)
		{
			return forms_[index];
		}

		public int GetFormsNum()
		{
			return forms_.Count;
		}

		/// <summary>Whether the top form has been pushed and not yet started.</summary>
		public bool IsFormChanging()
		{
			FormBase top = GetTopForm();
			return top != null && !top.inited_;
		}

		/// <summary>One frame of input and logic.</summary>
		public void Update()
		{
			Canvas canvas = Canvas.GetInstance();
			canvas.Update();
			if (FepPanel.Current != null) {
				FepPanel.Current.Update();
			}
			if (pause_ || forms_.Count == 0) {
				return;
			}
			PreUpdate();
			FormBase top = GetTopForm();
			if (top != null && !top.inited_) {
				top.inited_ = true;
				ActionReplay.Start(top);
				top.Init();
			}
			int x, y;
			if (top != null && canvas.GetTap(out x, out y)) {
				RouteTap(top, canvas, x, y);
			}
			if (top != null && top.alive_) {
				top.Update();
			}
			Updated();
		}

		private void RouteTap(FormBase top, Canvas canvas, int x, int y)
		{
			SurfaceBase view = canvas.GetView();
			if (y >= view.GetGameHeight() - SOFT_LABEL_H) {
				int slot = x * 4 / view.GetGameWidth();
				if (slot >= 0 && slot < 4 && !string.IsNullOrEmpty(top.GetSoftLabels()[slot])) {
					canvas.SetSoftKey(slot);
					return;
				}
			}
			TouchComponent zone = global::surface.GameView.Find(top, x, y);
			if (zone == null) {
				return;
			}
			top.OnTouchEvent(new TouchEvent { component = zone, x = x, y = y });
			int type = (int)(zone.value & 0xffff0000);
			if (zone.value != 0) {
				top.SetTouchValue(type, zone.value & 0xffff);
			}
			if (zone.option != null && zone.option.keys_ != 0) {
				canvas.PressKey(zone.option.keys_);
			} else if (zone.id == 24) {
				canvas.PressKey(KeyCode.LEFT);
			} else if (zone.id == 25) {
				canvas.PressKey(KeyCode.RIGHT);
			} else if (zone.value == 0 || type == FormBase.VALUE_SELECT) {
				canvas.PressKey(KeyCode.A);
			}
		}

		/// <summary>One frame of drawing.</summary>
		public void Draw()
		{
			if (forms_.Count == 0) {
				return;
			}
			PreDraw();
			DrawAllForms();
			Drawn();
		}

		/// <summary>Draws the started forms from the bottom up, then the top form's soft labels.</summary>
		public void DrawAllForms()
		{
			SurfaceBase view = Canvas.GetInstance().GetView();
			if (graphics_ == null) {
				graphics_ = new Graphics(view);
			}
			global::surface.GameView.ClearMarker();
			foreach (FormBase f in forms_.ToArray()) {
				if (!f.inited_) {
					continue;
				}
				global::surface.GameView.owner_ = f;
				graphics_.SetOrigin(0, 0);
				f.Draw(graphics_);
			}
			FormBase top = GetTopForm();
			if (top == null) {
				return;
			}
			graphics_.SetOrigin(0, 0);
			int w = view.GetGameWidth() / 4;
			string[] labels = top.GetSoftLabels();
			for (int i = 0; i < labels.Length; i++) {
				if (!string.IsNullOrEmpty(labels[i])) {
					graphics_.SetColor(255, 255, 255);
					graphics_.DrawString(labels[i], w * i + w / 2, view.GetGameHeight() - SOFT_LABEL_H / 2, Graphics.HCENTER | Graphics.VCENTER);
				}
			}
		}

		/// <summary>
		/// Captures the screen into a file for each table entry ("width:height,name", the
		/// file named name in the save folder) and calls back with the file names.
		/// </summary>
		public void Capture(SurfaceBase surface, string[] tables, Action<string[]> onDone, bool includeForeground, bool b)
		{
			string[] files = new string[tables.Length];
			for (int i = 0; i < tables.Length; i++) {
				files[i] = tables[i].Substring(tables[i].IndexOf(',') + 1);
				UnityEngine.ScreenCapture.CaptureScreenshot(Path.Combine(UnityEngine.Application.persistentDataPath, files[i]));
			}
			onDone(files);
		}

		protected virtual void PreUpdate()
		{
		}

		protected virtual void Updated()
		{
		}

		protected virtual void PreDraw()
		{
		}

		protected virtual void Drawn()
		{
		}

		/// <summary>The application comes back to the foreground.</summary>
		public virtual void Resume()
		{
			FormBase top = GetTopForm();
			if (top != null && top.inited_) {
				top.Resume();
			}
		}
	}
}
