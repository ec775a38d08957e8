/*
 * Adds LocalizedPrice to StoreKit products. It formats the product's price as currency in the
 * product's own price locale, logs the result with the locale identifier, and returns the text.
 */
using System;
using StoreKit;
using Foundation;

namespace DravoTia
{
	public static class SKProductExtension {
		public static string LocalizedPrice (this SKProduct product)
		{
			NSNumberFormatter formatter = new NSNumberFormatter () {
				FormatterBehavior = NSNumberFormatterBehavior.Version_10_4,
				NumberStyle = NSNumberFormatterStyle.Currency,
				Locale = product.PriceLocale
			};
			var str = formatter.StringFromNumber (product.Price);
			Console.WriteLine (" ** formatter.StringFromNumber("+product.Price +") = " + str + " for locale "  + product.PriceLocale.LocaleIdentifier );
			return str;
		}
	}
}
