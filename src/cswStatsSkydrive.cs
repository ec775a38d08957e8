/*
 * An NSView registered for the cswStatsSkydrive nib; both framework constructors only call an
 * empty Initialize, so it adds no behaviour.
 */
using System;
using Foundation;
using AppKit;

namespace DravoTia
{
	public partial class cswStatsSkydrive : NSView
	{
		#region Constructors

		public cswStatsSkydrive (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public cswStatsSkydrive (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{

		}

		#endregion
	}
}
