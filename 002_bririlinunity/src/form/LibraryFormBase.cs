/*
 * Lets the framework's own forms share the dialog kinds and yes/no answers as constants, and
 * translate text through Language.LT without naming Language.
 */
using bririlin.unity.util;

namespace bririlin.unity.form
{
	/// <summary>The framework's own forms: dialogs and the splash.</summary>
	public class LibraryFormBase : FormBase
	{
		public const int DIALOG_MESSAGE = 0;
		public const int DIALOG_WARN = 1;
		public const int DIALOG_ERROR = 2;
		public const int DIALOG_CHECK = 3;
		public const int DIALOG_CHECK2 = 4;

		public const int SEL_YES = 0;
		public const int SEL_NO = 1;

		public LibraryFormBase(int formId) : base(formId)
		{
		}

		public string LT(string text)
		{
			return Language.LT(text);
		}
	}
}
