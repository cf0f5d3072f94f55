namespace form
{
	/// <summary>The game's sub screens, menus and dialogs (form id 5), one partial part per group of screens.</summary>
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		// No line shows its number; 3 is one that no other screen's literal uses.
		public const int TYPE_MAIN_MENU = 3;

		public int type_;
		public int humanCharaIndex_;
		public int wait_;
		public int value1_;
		public system.billing.ui.ApplyTask applyTask_;

		public SubForm(int type) : base(5)
		{
			type_ = type;
		}

		public void Run()
		{
		}
	}
}
