using bririlin.unity.form;
using bririlin.unity.util;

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

		/// <summary>The form manager's frame counter.</summary>
		public int loopCounter_
		{
			get { return formMan_.loopCounter_; }
		}

		/// <summary>Whether this form is one of the game's main screens rather than a tool.</summary>
		public virtual bool CheckMainWindow()
		{
			return true;
		}

		public static string LT(string text)
		{
			return Language.LT(text);
		}

		public static string LT(string text, long arg)
		{
			return Language.LT(text, arg.ToString());
		}

		/// <summary>The text with &lt;0&gt;, &lt;1&gt;... filled by the tab-separated args.</summary>
		public static string LT(string text, string args)
		{
			return Language.LT(text, args);
		}

		public static bool Jp()
		{
			return Language.Japanese();
		}

		/// <summary>Money as shown: 1234567 gives "1,234,567G".</summary>
		public static string YEN(long money)
		{
			return main.AppData.CommaSeparate(money) + "G";
		}

		public string Comma(int value)
		{
			return main.AppData.CommaSeparate(value);
		}

		/// <summary>The value right-aligned in width characters, padded with spaces.</summary>
		public static string Format(int value, int width)
		{
			return Format(value, width, ' ');
		}

		public static string Format(int value, int width, char pad)
		{
			return StringUtil.FormatString(value.ToString(), width, pad);
		}

		public static string Replace(string src, string from, string to)
		{
			return StringUtil.Replace(src, from, to);
		}
	}
}
