using System.Text.Json;

namespace system.billing.util
{
	/// <summary>A purchase as the app store reports it: its JSON (product, token, ...) and the store's signature of that JSON.</summary>
	public class Purchase
	{
		public readonly string productId_;
		public readonly string token_;
		public readonly string originalJson_;
		public readonly string signature_;

		public Purchase(string json, string signature)
		{
			JsonElement o = JsonDocument.Parse(json).RootElement;
			productId_ = o.GetProperty("productId").GetString();
			token_ = o.GetProperty("purchaseToken").GetString();
			originalJson_ = json;
			signature_ = signature;
		}
	}
}
