namespace DravoTia
{
	using System.CodeDom.Compiler;
	using Foundation;
	using System;
	using CoreGraphics;
    using AppKit;
    using Amazon.S3;
    using Amazon;

    [Register("amazonLogin")]
    public class amazonLogin : AppKit.NSWindow
    {
        public amazonLogin(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public amazonLogin(Foundation.NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        void ReleaseDesignerOutlets()
        {
        }
    }

    [Register("amazonLoginController")]
    public class amazonLoginController : AppKit.NSWindowController
    {
        public System.Uri signInUrl;
		public bool authenticated = false;
		public string accessToken = "";
        public string refreshToken = "";
        public string secretToken = "";

        public amazonLoginController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public amazonLoginController(Foundation.NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public amazonLoginController() : base("amazonLogin")
        {
            Initialize();
        }

        void Initialize()
        {
        }

        new public amazonLogin Window
        {
            get { return (amazonLogin)base.Window; }
        }

        bool running = true;

        public bool Running
        {
            get { return running; }
            private set { running = value; }
        }

        public override void Close()
        {
            base.Close();
            Window.Close();
            Running = false;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            ShouldCascadeWindows = false;
            Window.WindowShouldClose += delegate {
                Close();
                return true;
            };
        }
        public void AddIconToTextViewPassword(NSTextField tx)
        {
            try
            {
                ImageAndTextCell imgAtxC = new ImageAndTextCell();
                imgAtxC.Editable = true;
                imgAtxC.Alignment = NSTextAlignment.Left;
                imgAtxC.MyImage = NSImage.ImageNamed("passwordimg2_16X16.png");
                tx.Cell = imgAtxC;

                tx.Cell.StringValue = "";
                tx.BackgroundColor = NSColor.White;
                tx.Cell.BezelStyle = NSTextFieldBezelStyle.Square;
                tx.Cell.CellType = NSCellType.TextCell;
                tx.Cell.PlaceholderString = "";
                tx.Cell.Font = NSFont.SystemFontOfSize(13);
                tx.DrawsBackground = true;
            }
            catch (Exception ex)
            {
            }
        }

        #region Designer generated code

        [Outlet]
        AppKit.NSTextField txtbxAccessKey { get; set; }

        [Outlet]
        AppKit.NSTextField txtbxSecretKey { get; set; }

        [Action("pbSave_Click:")]
        void pbSave_Click(Foundation.NSObject sender)
        {
            try
            {
				if(txtbxAccessKey.StringValue.Trim().Length == 0 || txtbxSecretKey.StringValue.Trim().Length == 0)
				{
					NSAlert.WithMessage("Kindly enter Access Key and Access Secret", "OK", "", "",string.Empty).RunModal();	
					return;
				}
                new AmazonS3Client(txtbxAccessKey.StringValue.Trim(), txtbxSecretKey.StringValue.Trim(), RegionEndpoint.USEast1).ListBuckets();//test the account functionlity
				accessToken = txtbxAccessKey.StringValue.Trim();
				secretToken = txtbxSecretKey.StringValue.Trim();
				authenticated = true;
				this.InvokeOnMainThread (() => {					
					this.Close();
				});
			}
			catch (AmazonS3Exception amS3Ex)
			{
                authenticated = false;
				NSAlert.WithMessage(amS3Ex.Message, "OK", "", "", string.Empty).RunModal();
				return;
			}
        }

		void ReleaseDesignerOutlets()
        {
            if (txtbxAccessKey != null)
            {
                txtbxAccessKey.Dispose();
                txtbxAccessKey = null;
            }

            if (txtbxSecretKey != null)
            {
                txtbxSecretKey.Dispose();
                txtbxSecretKey = null;
            }
        }
        #endregion
    }
}
