using System;
using Foundation;
using AppKit;

namespace DravoTia
{
	[Register ("cswStatsFlickr")]
	public class cswStatsFlickr : NSView
	{
		public cswStatsFlickr (IntPtr handle) : base (handle)
		{
		}
	}

	/// <summary>
	/// Flickr stats popover; like the Facebook one it fetches nothing, so the view shows what the
	/// nib gives it.
	/// </summary>
	[Register ("StatsFlickrController")]
	public class StatsFlickrController : NSViewController
	{
		public StatsFlickrController (TokenCl tcL) : base ("cswStatsFlickr", NSBundle.MainBundle)
		{
		}
	}
}
