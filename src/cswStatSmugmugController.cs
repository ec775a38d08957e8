using System;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Foundation;
using AppKit;


namespace DravoTia
{
	public partial class cswStatSmugmugController : AppKit.NSViewController
	{
		private TokenCl tc;
		private System.ComponentModel.BackgroundWorker bgwRetrieveStats;

		#region Constructors

		// Called when created from unmanaged code
		public cswStatSmugmugController (nint handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswStatSmugmugController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public cswStatSmugmugController (TokenCl tcL) : base ("cswStatSmugmug", NSBundle.MainBundle)
		{
			Initialize ();
			tc = tcL;
			bgwRetrieveStats = new System.ComponentModel.BackgroundWorker();
			bgwRetrieveStats.DoWork +=new DoWorkEventHandler(bgwRetrieveStats_DoWork);
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion
		
		//strongly typed view accessor
		public new cswStatSmugmug View {
			get {
				return (cswStatSmugmug)base.View;
			}
		}

		/// <summary>
		/// Empty: the worker starts and finishes at once, so this panel never shows figures.
		/// </summary>
		void bgwRetrieveStats_DoWork(object sender, DoWorkEventArgs e)
		{

		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			// A null token does nothing; otherwise the worker runs even though its handler does no
			// work.
			if (tc == null) {
			} else {
				if (!bgwRetrieveStats.IsBusy) {
					bgwRetrieveStats.RunWorkerAsync();
				}
			}
		}
	}
}
