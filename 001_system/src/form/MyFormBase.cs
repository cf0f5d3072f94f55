using bririlin.unity.form;

namespace form
{
	/// <summary>The game's forms: the framework form with the game's data and form manager at hand.</summary>
	public class MyFormBase : FormBase
	{
		public main.AppData apdat_;
		public FormManager formMan_;

		public MyFormBase(int formId) : base(formId)
		{
			apdat_ = main.AppData.GetInstance();
			formMan_ = FormManager.GetInstance();
		}
	}
}
