using System.Collections.Generic;
using bririlin.unity.surface;
using UnityEngine;

namespace bririlin.unity.ui
{
	/// <summary>
	/// The screen and its input. Each frame Update reads the engine's keys into the framework's key
	/// bits (state, pulse on the frame a key goes down, repeat while it is held) and a tap into
	/// game coordinates; touches and soft keys can also press keys for one frame.
	/// </summary>
	public class Canvas
	{
		private const int REPEAT_DELAY = 8;
		private const int REPEAT_INTERVAL = 3;

		private static Canvas instance_;

		private static readonly Dictionary<UnityEngine.KeyCode, int> KEYS = new Dictionary<UnityEngine.KeyCode, int> {
			{ UnityEngine.KeyCode.LeftArrow, KeyCode.LEFT },
			{ UnityEngine.KeyCode.UpArrow, KeyCode.UP },
			{ UnityEngine.KeyCode.RightArrow, KeyCode.RIGHT },
			{ UnityEngine.KeyCode.DownArrow, KeyCode.DOWN },
			{ UnityEngine.KeyCode.Return, KeyCode.A },
			{ UnityEngine.KeyCode.Space, KeyCode.A },
			{ UnityEngine.KeyCode.Z, KeyCode.Z },
			{ UnityEngine.KeyCode.E, KeyCode.E },
			{ UnityEngine.KeyCode.Alpha0, KeyCode.NUM0 },
		};

		/// <summary>Engine keys for the soft-label slots 1 to 4; Escape is the back key in slot 2.</summary>
		private static readonly UnityEngine.KeyCode[] SOFT_KEYS = {
			UnityEngine.KeyCode.F1, UnityEngine.KeyCode.F2, UnityEngine.KeyCode.F3, UnityEngine.KeyCode.F4
		};

		private readonly SurfaceManagerBase surfaceManager_ = new SurfaceManagerBase();
		private int state_;
		private int pulse_;
		private int repeat_;
		private int heldFrames_;
		private int softKey_ = -1;
		private bool tapped_;
		private int tapX_, tapY_;

		public static Canvas GetInstance()
		{
			if (instance_ == null) {
				instance_ = new Canvas();
				ActionReplay.Init();
			}
			return instance_;
		}

		public SurfaceManagerBase GetSurfaceManager()
		{
			return surfaceManager_;
		}

		public SurfaceBase GetView()
		{
			return surfaceManager_.GetSurfaceList()[0];
		}

		public int GetWidth() { return Screen.width; }
		public int GetHeight() { return Screen.height; }

		public static bool OpenBrowser(string url)
		{
			Application.OpenURL(url);
			return true;
		}

		/// <summary>Reads this frame's input from the engine.</summary>
		public void Update()
		{
			ActionReplay.Record replay = null;
			if (ActionReplay.mode_ == ActionReplay.Modes.Record) {
				ActionReplay.Push();
			} else if (ActionReplay.mode_ == ActionReplay.Modes.Play) {
				replay = ActionReplay.Pop();
			}
			int state = 0;
			foreach (KeyValuePair<UnityEngine.KeyCode, int> k in KEYS) {
				if (Input.GetKey(k.Key)) {
					state |= k.Value;
				}
			}
			pulse_ = state & ~state_;
			heldFrames_ = state == 0 || pulse_ != 0 ? 0 : heldFrames_ + 1;
			repeat_ = pulse_ | (heldFrames_ >= REPEAT_DELAY && heldFrames_ % REPEAT_INTERVAL == 0 ? state : 0);
			state_ = state;

			softKey_ = -1;
			for (int i = 0; i < SOFT_KEYS.Length; i++) {
				if (Input.GetKeyDown(SOFT_KEYS[i])) {
					softKey_ = i;
				}
			}
			if (Input.GetKeyDown(UnityEngine.KeyCode.Escape)) {
				softKey_ = 1;
			}

			tapped_ = replay != null ? replay.buttonUp_[0] : Input.GetMouseButtonUp(0);
			if (tapped_) {
				SurfaceBase view = GetView();
				Vector3 position = replay != null ? replay.position_ : Input.mousePosition;
				tapX_ = (int)((position.x - view.GetX()) * 100 / view.GetScaleRatio());
				tapY_ = (int)((Screen.height - position.y - view.GetY()) * 100 / view.GetScaleRatio());
			}
		}

		/// <summary>Presses keys for this frame only, as a touch or a replay does.</summary>
		public void PressKey(int keys)
		{
			pulse_ |= keys;
			repeat_ |= keys;
		}

		public bool CheckKeyState(int keys) { return (state_ & keys) != 0; }
		public bool CheckKeyPulse(int keys) { return (pulse_ & keys) != 0; }
		public bool CheckKeyRepeat(int keys) { return (repeat_ & keys) != 0; }

		/// <summary>Uses up this frame's key presses, so that no other check sees them.</summary>
		public void DecideKeyState()
		{
			pulse_ = 0;
			repeat_ = 0;
		}

		/// <summary>The soft-label slot pressed this frame (0 to 3), or -1.</summary>
		public int GetSoftKey() { return softKey_; }

		public void SetSoftKey(int slot) { softKey_ = slot; }

		/// <summary>Whether a tap ended this frame, and where, in game coordinates.</summary>
		public bool GetTap(out int x, out int y)
		{
			x = tapX_;
			y = tapY_;
			return tapped_;
		}
	}
}
