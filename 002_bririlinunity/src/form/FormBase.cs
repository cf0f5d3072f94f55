using bririlin.unity.surface;
using bririlin.unity.ui;

namespace bririlin.unity.form
{
	/// <summary>
	/// A screen on the form manager's stack: its id, its life (Init when it first comes on top,
	/// Update and Draw each frame, Resume when a pushed form above it pops, Finish when it is
	/// removed), its four soft labels and its answers to touches.
	/// </summary>
	public class FormBase
	{
		/// <summary>Touch value type that selects the row in the low 16 bits.</summary>
		public const int VALUE_SELECT = 131072;

		public int id_;
		public int select_;
		public Canvas canvas_;
		public IApplication app_;
		public SurfaceBase view_;

		internal bool inited_;
		internal bool alive_;
		private readonly string[] softLabels_ = new string[4];

		public FormBase(int formId)
		{
			id_ = formId;
			canvas_ = Canvas.GetInstance();
			app_ = IApplication.GetCurrentApp();
			view_ = SurfaceManagerBase.CurrentSurface;
		}

		public int GetId()
		{
			return id_;
		}

		/// <summary>Whether the form is on the stack.</summary>
		public bool IsAlive()
		{
			return alive_;
		}

		public virtual bool Init()
		{
			return true;
		}

		public virtual bool Update()
		{
			return true;
		}

		public virtual void Draw(Graphics g)
		{
		}

		public virtual bool Resume()
		{
			return true;
		}

		public virtual bool Finish()
		{
			return true;
		}

		public bool Push(FormBase form)
		{
			return FormManagerBase.GetInstance().Push(form);
		}

		/// <summary>Removes this form from the stack.</summary>
		public bool Pop()
		{
			return FormManagerBase.GetInstance().Pop(this);
		}

		/// <summary>Sets the soft labels; a null leaves its slot as it was, "" empties it.</summary>
		public void SetSoftLabel(string l1, string l2, string l3, string l4)
		{
			string[] labels = { l1, l2, l3, l4 };
			for (int i = 0; i < labels.Length; i++) {
				if (labels[i] != null) {
					softLabels_[i] = labels[i];
				}
			}
		}

		public string[] GetSoftLabels()
		{
			return softLabels_;
		}

		/// <summary>Whether the soft key that bears this label was pressed this frame.</summary>
		public bool IsPushSoftLabel(string label)
		{
			int key = canvas_.GetSoftKey();
			return key >= 0 && !string.IsNullOrEmpty(label) && softLabels_[key] == label;
		}

		public void AddTouch(int kind)
		{
			global::surface.GameView.AddTouch(kind);
		}

		public void AddTouch(int kind, int x, int y, int w, int h, int value)
		{
			global::surface.GameView.AddTouch(null, kind, x, y, w, h, value);
		}

		/// <summary>A tap on a zone hands its value here: the type in the high bits, the index in the low ones.</summary>
		public virtual void SetTouchValue(int type, int value)
		{
			if (type == VALUE_SELECT) {
				select_ = value;
			}
		}

		public virtual int GetTouchValue(int type, int index)
		{
			return type == VALUE_SELECT ? select_ : 0;
		}

		public virtual bool OnTouchEvent(TouchEvent e)
		{
			return false;
		}
	}
}
