namespace system.form
{
	/// <summary>The ad screens of the offer wall (Tapjoy), queued after a push-notification bonus.</summary>
	public static class TapjoyForm
	{
		private static bool acquiring_;

		/// <summary>Whether an ad screen of the kind is queued; no code queues one, so none ever is.</summary>
		public static bool AlreadyTapjoyForm(int kind)
		{
			return false;
		}

		/// <summary>Opens the offer wall and then asks for the GP medals earned there, which are added as they come.</summary>
		public static void ShowOfferwall()
		{
			acquiring_ = true;
			TapjoyUnity.Tapjoy.ShowOfferwall();
			TapjoyUnity.Tapjoy.GetCurrencyBalance(delegate(int medals) {
				if (medals > 0) {
					main.AppData.GetInstance().AddMedal(medals, 0);
				}
				acquiring_ = false;
			});
		}

		/// <summary>Whether the balance of the offer wall is still being asked for.</summary>
		public static bool AcquireBalance()
		{
			return acquiring_;
		}
	}
}
