using System;

using Foundation;
using AppKit;

namespace DravoTia
{
	public partial class PbmScheduleBackupWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public PbmScheduleBackupWindow(IntPtr handle) : base(handle)
		{
			// Both constructors funnel into Initialize so every creation path shares the same
			// setup.
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public PbmScheduleBackupWindow(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		
		// Shared initialization code
		void Initialize()
		{
		}
		
		#endregion
	}
}
