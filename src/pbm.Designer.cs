namespace DravoTia
{
	using System.CodeDom.Compiler;
	using Foundation;
	using System;
	using System.IO;
	using System.ComponentModel;
	using System.Linq;
	using System.Data;
	using CoreGraphics;
    using AppKit;
    using Mono.Data.Sqlite;

	[Register ("PbmVisibilityWindow")]
	public class PbmVisibilityWindow : AppKit.NSWindow
	{
		public PbmVisibilityWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public PbmVisibilityWindow (Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}

	[Register ("VisibilityPopView")]
	public class VisibilityPopView : AppKit.NSView
	{
		public VisibilityPopView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public VisibilityPopView (Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}

	[Register ("VisibilityPopViewController")]
	class VisibilityPopViewController
	{
		[Outlet]
		AppKit.NSButton btnFacebook { get; set; }

		[Outlet]
		AppKit.NSButton btnFlickr { get; set; }

		[Outlet]
		AppKit.NSButton btnGoogleDrive { get; set; }

		[Outlet]
		AppKit.NSButton btnPhotobucket { get; set; }

		[Outlet]
		AppKit.NSButton btnPicasa { get; set; }

		[Outlet]
		AppKit.NSButton btnSkydrive { get; set; }

		[Outlet]
		AppKit.NSButton btnSmugMug { get; set; }

		[Outlet]
		AppKit.NSView cstmview { get; set; }

		[Outlet]
		AppKit.NSView facebookview { get; set; }

		[Outlet]
		AppKit.NSView googledriveview { get; set; }

		[Outlet]
		AppKit.NSView parentview { get; set; }

		[Outlet]
		AppKit.NSView photobucketview { get; set; }

		[Outlet]
		AppKit.NSView picasaview { get; set; }

		[Outlet]
		AppKit.NSView skydriveview { get; set; }

		[Outlet]
		AppKit.NSView smugmugview { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnFlickr != null) {
				btnFlickr.Dispose ();
				btnFlickr = null;
			}

			if (cstmview != null) {
				cstmview.Dispose ();
				cstmview = null;
			}

			if (facebookview != null) {
				facebookview.Dispose ();
				facebookview = null;
			}

			if (googledriveview != null) {
				googledriveview.Dispose ();
				googledriveview = null;
			}

			if (parentview != null) {
				parentview.Dispose ();
				parentview = null;
			}

			if (photobucketview != null) {
				photobucketview.Dispose ();
				photobucketview = null;
			}

			if (picasaview != null) {
				picasaview.Dispose ();
				picasaview = null;
			}

			if (skydriveview != null) {
				skydriveview.Dispose ();
				skydriveview = null;
			}

			if (smugmugview != null) {
				smugmugview.Dispose ();
				smugmugview = null;
			}

			if (btnPicasa != null) {
				btnPicasa.Dispose ();
				btnPicasa = null;
			}

			if (btnSmugMug != null) {
				btnSmugMug.Dispose ();
				btnSmugMug = null;
			}

			if (btnSkydrive != null) {
				btnSkydrive.Dispose ();
				btnSkydrive = null;
			}

			if (btnFacebook != null) {
				btnFacebook.Dispose ();
				btnFacebook = null;
			}

			if (btnGoogleDrive != null) {
				btnGoogleDrive.Dispose ();
				btnGoogleDrive = null;
			}

			if (btnPhotobucket != null) {
				btnPhotobucket.Dispose ();
				btnPhotobucket = null;
			}
		}
	}

	[Register ("NS_SourceAccounts")]
	public class NS_SourceAccounts : AppKit.NSWindow
	{
		public NS_SourceAccounts (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public NS_SourceAccounts (Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}

	[Register ("PlatinumUpdateWindow")]
	public class PlatinumUpdateWindow : AppKit.NSWindow
	{
		public PlatinumUpdateWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public PlatinumUpdateWindow (Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}

	[Register ("PlatinumUpdateWindowController")]
	public class PlatinumUpdateWindowController : AppKit.NSWindowController
	{
		public PlatinumUpdateWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public PlatinumUpdateWindowController (Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public PlatinumUpdateWindowController () : base ("PlatinumUpdateWindow")
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		new public PlatinumUpdateWindow Window {
			get { return (PlatinumUpdateWindow)base.Window; }
		}

		bool running = true;

		public bool Running {
			get { return running; }
			private set { running = value; }
		}

		public override void Close ()
		{
			base.Close ();
			Window.Close ();
			Running = false;
		}

		BackgroundWorker bgwMigrateChanges;

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			Window.WindowShouldClose += delegate {
				Close ();
				return true;
			};

			bgwMigrateChanges = new BackgroundWorker ();
			bgwMigrateChanges.DoWork += new DoWorkEventHandler (bgwMigrateChanges_DoWork);
			bgwMigrateChanges.RunWorkerAsync ();
		}

		void bgwMigrateChanges_DoWork (object sender, DoWorkEventArgs e)
		{
			try {
				DataSet dsUnDedupedImageList = pbmSqliteHelper.readerQuery ("Select * from lUpload where migrated35_39 = '0' and isMigrate = '0' and isDedupe = '0' ");
				long totCount = dsUnDedupedImageList.Tables [0].Rows.Count;
				long currCount = 0;
				string _lUploadIdL = "";
				String _fullPathL = "";
				string _uniqueStringL = "";
				string _uniqueStringAppend = "";
				foreach (DataRow drow in dsUnDedupedImageList.Tables[0].Rows) {
					try {
						currCount += 1;
						_lUploadIdL = drow ["lUploadId"].ToString ();
						_fullPathL = drow ["fullPath"].ToString ();
						_uniqueStringL = drow ["uniqueString"].ToString ();
						_uniqueStringAppend = "";

						string[] uniqueStringAr = _uniqueStringL.Split ('_');
						//We will always have lUploadId_lpbmUserId_UDI* lpbmUserId can not be empty* if UDI does not exists then we need to check whether it can be a datetime.
						var LengthOfArray = uniqueStringAr.Count ();
						var UDI = uniqueStringAr [LengthOfArray - 1];
						try {
							var potentialDateTicks = Convert.ToInt64(UDI);
							DateTime potentialDate = new DateTime (potentialDateTicks);
							pbmSqliteHelper.insertDeleteUpdateQuery ("update lUpload SET migrated35_39 = '1' where lUploadId = " + _lUploadIdL); //Already an Migrated ID
						} catch (Exception ex) {
							var ticks = new System.IO.FileInfo (_fullPathL).LastWriteTimeUtc.Ticks;
							_uniqueStringAppend = ticks.ToString ();
							pbmSqliteHelper.insertDeleteUpdateQuery ("update lUpload SET uniqueString = '" + _uniqueStringL.Replace ("'", "''") + "_" + _uniqueStringAppend + "', migrated35_39 = '1' where lUploadId = " + _lUploadIdL);
						}

					} catch (Exception exIs) {
					}
					finally {
						this.InvokeOnMainThread (() => {
							progressBar1.DoubleValue = utilityFn.calculatePercentage(currCount, totCount);
							label2.StringValue = currCount.ToString() + " of " + totCount.ToString() + " (" + progressBar1.DoubleValue.ToString() + "%) complete.";
						});
					}
				}
				this.InvokeOnMainThread (() => {
					progressBar1.DoubleValue = 100;
					label2.StringValue = "Migration complete.";
					pbmSqliteHelper.insertDeleteUpdateQuery("update pbmSetting set migrate35to38Complete = '1'");					
					this.Close();
				});
			} catch (Exception exmgt) {
			}
		}
		#region Designer generated code

		[Outlet]
		AppKit.NSTextField label2 { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator progressBar1 { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (label2 != null) {
				label2.Dispose ();
				label2 = null;
			}

			if (progressBar1 != null) {
				progressBar1.Dispose ();
				progressBar1 = null;
			}
		}
		#endregion
	}

	[Register ("dedupeSourceAccounts")]
	public class dedupeSourceAccounts : AppKit.NSWindow
	{
		BackgroundWorker bgwAssociateAccount;

		public dedupeSourceAccounts (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public dedupeSourceAccounts (Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}

	[Register ("dedupeSourceAccountsController")]
	public class dedupeSourceAccountsController : AppKit.NSWindowController
	{
		BackgroundWorker bgwAssociateAccount;
		MainWindowController frmDravotia;

		public dedupeSourceAccountsController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public dedupeSourceAccountsController (Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public dedupeSourceAccountsController (MainWindowController frmDravotiaL) : base ("dedupeSourceAccounts")
		{
			Initialize ();
			frmDravotia = frmDravotiaL;
		}

		void Initialize ()
		{
		}

		new public dedupeSourceAccounts Window {
			get { return (dedupeSourceAccounts)base.Window; }
		}

		bool running = true;

		public bool Running {
			get { return running; }
			private set { running = value; }
		}

		public override void Close ()
		{
			base.Close ();
			Window.Close ();
			Running = false;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			Window.WindowShouldClose += delegate {
				Close ();
				return true;
			};
			setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("FLICKR"), chkbxFlickr);
			setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("GOOGLEPHOTOS"), chkbxPicasa);
			setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("SMUGMUG"), chkbxSmugmug);
			setCheckboxEnabledDisabled(utilityFn.liDefaultTokenSearch("FACEBOOK"), chkbxFacebook);
			bgwAssociateAccount = new BackgroundWorker ();
			bgwAssociateAccount.DoWork += new DoWorkEventHandler (bgwAssociateAccount_DoWork);
		}

		void setCheckboxEnabledDisabled (TokenCl LiTc,NSButton chkbx)
		{
			try
			{
				if (LiTc == null) {
					chkbx.Enabled = false;
				} else {
					chkbx.Enabled = true;
					if (Convert.ToInt16(pbmSqliteHelper.scalarQuery("select count(lDedupeId) from lDedupe where lName = '" + System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(chkbx.Title.ToLower().ToString()) + "' AND lpbmUserId = '" + staticGlobalConst1.pbmUserObj.pbmLoginId + "' AND lAccountFolder = '1'")) == 0)
					{
						chkbx.State = NSCellStateValue.Off;
					}
					else
					{
						chkbx.State = NSCellStateValue.On;
					}
				}
			}
			catch (Exception ex)
			{
				utilityFn.errorLogging(ex);
			}
		}

		void bgwAssociateAccount_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				this.InvokeOnMainThread(() =>
				{
					AddDeleteSourceAct(chkbxFlickr);
					AddDeleteSourceAct(chkbxPicasa);
					AddDeleteSourceAct(chkbxSmugmug);
					AddDeleteSourceAct(chkbxFacebook);
					frmDravotia.loadDedupeTab(true);					
				});
				DravoTia.belsaRen.pbmActivity.insertActivity("dedupe source account added");
				this.InvokeOnMainThread(() =>
				{
					this.Close();
				});
			}
			catch (Exception ex) { }
		}

		void AddDeleteSourceAct(NSButton chkbx)
		{
			try
			{
				if(chkbx.Enabled)
				{
					if(chkbx.State == NSCellStateValue.On)
					{
                        utilityFn.addNewLpathDedupe(staticGlobalConst1.pbmUserObj.pbmLoginId, System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(chkbx.Title.ToLower().ToString()), true);
					}
					else
					{
						pbmSqliteHelper.insertDeleteUpdateQuery("delete from lDedupe WHERE lpbmUserId ='" + staticGlobalConst1.pbmUserObj.pbmLoginId + "' AND lName = '"
							+ System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(chkbx.Title.ToLower().ToString()) + "'");
						if (chkbx.Title.ToString().ToUpper() == "FLICKR")
						{
							staticGlobalConst1.pbmUserObj.flickrDedupe = false;
						}
						else if (chkbx.Title.ToString().ToUpper() == "GOOGLEPHOTOS")
						{
							staticGlobalConst1.pbmUserObj.picasaDedupe = false;
						}
						else if (chkbx.Title.ToString().ToUpper() == "SMUGMUG")
						{
							staticGlobalConst1.pbmUserObj.smugmugDedupe = false;
						}
						else if (chkbx.Title.ToString().ToUpper() == "FACEBOOK")
						{
							staticGlobalConst1.pbmUserObj.facebookDedupe = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				utilityFn.errorLogging(ex);
			}
		}
        #region Designer generated code

        [Outlet]
        AppKit.NSButton chkbxFacebook { get; set; }

        [Outlet]
        AppKit.NSButton chkbxFlickr { get; set; }

        [Outlet]
        AppKit.NSButton chkbxPicasa { get; set; }

        [Outlet]
        AppKit.NSButton chkbxSmugmug { get; set; }

        [Action ("btnSave_Click:")]
        void btnSave_Click (Foundation.NSObject sender)
        {
            try
			{
				bgwAssociateAccount.RunWorkerAsync();
			}
            catch (Exception ex)
            {
                utilityFn.errorLogging(ex);
            }
        }

        void ReleaseDesignerOutlets ()
		{
			if (chkbxFacebook != null) {
				chkbxFacebook.Dispose ();
				chkbxFacebook = null;
			}

			if (chkbxFlickr != null) {
				chkbxFlickr.Dispose ();
				chkbxFlickr = null;
			}

			if (chkbxPicasa != null) {
				chkbxPicasa.Dispose ();
				chkbxPicasa = null;
			}

			if (chkbxSmugmug != null) {
				chkbxSmugmug.Dispose ();
				chkbxSmugmug = null;
			}
		}
        #endregion
    }
	public class PremiumServices {
		public static void Purchase (string productId)
		{
			NSString key = new NSString (productId);
			NSUserDefaults.StandardUserDefaults.SetBool (true, key);
			NSUserDefaults.StandardUserDefaults.Synchronize ();

		}
	
		public static bool HasPurchased (string productId)
		{
			NSString key = new NSString (productId);
			return NSUserDefaults.StandardUserDefaults.BoolForKey (key);
		}

		public void UpgradeToPremium ()
		{
		}
	}
	[Register ("PricingWindow")]
	public class PricingWindow : AppKit.NSWindow {
		public PricingWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public PricingWindow (Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}

	[Register ("PricingWindowController")]
	public class PricingWindowController : AppKit.NSWindowController {
		public PricingWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public PricingWindowController (Foundation.NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public PricingWindowController () : base ("PricingWindow")
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		bool running = true;
		public bool Running {
			get { return this.running; }
			private set { this.running = value; }
		}

		public override void Close ()
		{
			base.Close ();
			Window.Close ();
			Running = false;
		}

		new public PricingWindow Window {
			get { return (PricingWindow)base.Window; }
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			Window.WindowShouldClose += delegate {
				this.Close();
				return true;
			};
			pricingView.MainFrameUrl = "http://www.photobackup.example/mac-app-store-pricing/";

		}
		#region Designer generated code

		[Outlet]
		WebKit.WebView pricingView { get; set; }
		void ReleaseDesignerOutlets ()
		{
			if (pricingView != null) {
				pricingView.Dispose ();
				pricingView = null;
			}
		}
		#endregion
	}

	public class ImageAndTextCell : NSTextFieldCell
	{
		const int kImageOriginXOffset = 3;
		const int kImageOriginYOffset = 1;
		const int kTextOriginXOffset = 2;
		const int kTextOriginYOffset = 2;
		const int kTextHeightAdjust = 4;
		
		[System.Runtime.InteropServices.DllImport("/System/Library/Frameworks/Foundation.framework/Foundation")]
		public extern static void NSDivideRect(CGRect inRect, ref CGRect slice, ref CGRect rem, nfloat amount, NSRectEdge edge);
		
		public ImageAndTextCell (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ImageAndTextCell (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public ImageAndTextCell (string s) : base (s) 
		{
			this.Initialize();
		}
		
		public ImageAndTextCell (NSImage i) : base (i)
		{
			this.Initialize();
		}
		
		public ImageAndTextCell () : base()
		{
			this.Initialize();
		}		
		
        private void Initialize()
		{
			this.Font = NSFont.SystemFontOfSize(NSFont.SmallSystemFontSize);
		}
		
		public NSImage MyImage {
		    get; set;
		}
		
		bool IsGroupCell {
		    get {
				return this.MyImage == null && Title.Length > 0;
			}
		}
		
		public override CGRect TitleRectForBounds(CGRect theRect)
		{
		    CGRect labelRect = new CGRect();
		    CGSize imageSize = MyImage != null ? MyImage.Size : CGSize.Empty;
			CGRect imageRect = CGRect.Empty;

			NSDivideRect(theRect, ref imageRect, ref theRect, kImageOriginXOffset + imageSize.Width, NSRectEdge.MinXEdge);
			imageRect.X += kImageOriginXOffset;
			imageRect.Y -= kImageOriginYOffset;
			imageRect.Size = imageSize;
			
			imageRect.Y += (nfloat)Math.Ceiling((theRect.Height - imageRect.Height)/2);

			labelRect = theRect;
			labelRect.X += kTextOriginXOffset;
			labelRect.Y += kTextOriginYOffset;
			labelRect.Height -= kTextHeightAdjust;

			return labelRect;	    
		}
		
		public override void EditWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, NSEvent theEvent)
		{
		    var r = this.TitleRectForBounds(aRect);
		    base.EditWithFrame(r, inView, editor, delegateObject, theEvent);
		}
		
		public override void SelectWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, nint selStart, nint selLength)
		{
			var r = this.TitleRectForBounds (aRect);
			base.SelectWithFrame(r, inView, editor, delegateObject, selStart, selLength);
		}
		
		public override void DrawWithFrame(CGRect cellFrame, NSView inView)
		{
			var r = cellFrame;
			
			if(this.MyImage != null) {
				CGRect imageFrame = new CGRect();
				CGSize imageSize = MyImage.Size;
				
				NSDivideRect(r, ref imageFrame, ref r, imageSize.Width + 6, NSRectEdge.MinXEdge);
				if(this.DrawsBackground) {
				    this.BackgroundColor.Set();
				    NSGraphics.RectFill(imageFrame);
				}
				
				imageFrame.Y += 1;
				imageFrame.Size = imageSize;
				
				this.MyImage.Draw(imageFrame, CGRect.Empty, NSCompositingOperation.SourceOver, 1, true, null);
			}
		    
			base.DrawWithFrame(r, inView);
		}
		
		public override CGSize CellSize {
    		get {
				CGSize cellSize = base.CellSize;
				cellSize.Width += (this.MyImage != null ? this.MyImage.Size.Width : 0) + 3;
				return cellSize;
			}
		}
	}
	
}
