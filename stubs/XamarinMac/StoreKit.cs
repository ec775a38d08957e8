// Stand-in for Xamarin.Mac (StoreKit): a product's price and locale.
using Foundation;

namespace StoreKit
{
	public class SKProduct : NSObject
	{
		public NSLocale PriceLocale { get; }
		public NSDecimalNumber Price { get; }
	}
}
