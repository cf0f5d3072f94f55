namespace system.form
{
	/// <summary>The ad screens of the offer wall (Tapjoy), queued after a push-notification bonus.</summary>
	public static class TapjoyForm
	{
		/// <summary>Whether an ad screen of the kind is queued; the offer wall is not part of this build, so none ever is.</summary>
		public static bool AlreadyTapjoyForm(int kind)
		{
			return false;
		}
	}
}
