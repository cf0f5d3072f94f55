namespace system.billing.util
{
	/// <summary>A purchase as the app store reports it.</summary>
	public class Purchase
	{
	}
}
