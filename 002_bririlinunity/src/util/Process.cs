namespace bririlin.unity.util
{
	/// <summary>A piece of a screen run as its own steps: Init once, then Update and Draw each frame.</summary>
	public class Process
	{
		public delegate void Init();
		public delegate bool Update();
		public delegate void Draw(bririlin.unity.ui.Graphics g);

		private readonly Init init_;
		private readonly Update update_;
		private readonly Draw draw_;
		private bool inited_;

		public Process(Init init, Update update, Draw draw)
		{
			init_ = init;
			update_ = update;
			draw_ = draw;
		}

		/// <summary>One frame; false once the process has ended.</summary>
		public bool Frame()
		{
			if (!inited_) {
				inited_ = true;
				init_();
			}
			return update_();
		}

		public void Paint(bririlin.unity.ui.Graphics g)
		{
			if (inited_) {
				draw_(g);
			}
		}
	}
}
