namespace bririlin.unity.util
{
	/// <summary>The game's texts: it ships in Japanese, so a text translates to itself.</summary>
	public static class Language
	{
		public static string LT(string text)
		{
			return text;
		}

		public static string LT(string text, string args)
		{
			return StringUtil.Replace(text, args);
		}

		public static string TranslateText(string text, bool withTags)
		{
			return text;
		}

		public static string TranslateSoftLabel(string text)
		{
			return text;
		}

		public static bool Japanese()
		{
			return GetLanguageCode() == "ja";
		}

		public static string GetLanguageCode()
		{
			return "ja";
		}
	}
}
