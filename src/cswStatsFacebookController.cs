using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Foundation;
using AppKit;


namespace DravoTia
{
	public partial class cswStatsFacebookController : AppKit.NSViewController
	{
		/// <summary>
		/// Stored but not read in this class; no worker is created, so this panel fetches nothing.
		/// </summary>
		private TokenCl tc;
		#region Constructors

		// Called when created from unmanaged code
		public cswStatsFacebookController (nint handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public cswStatsFacebookController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public cswStatsFacebookController (TokenCl tcL) : base ("cswStatsFacebook", NSBundle.MainBundle)
		{
			Initialize ();
			tc = tcL;
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion
		
		//strongly typed view accessor
		public new cswStatsFacebook View {
			get {
				return (cswStatsFacebook)base.View;
			}
		}

		/// <summary>
		/// No fetch and no visibility change, so the labels keep whatever the nib gives them.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

		}
	}
}
