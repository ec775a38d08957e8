/*
 * Shows a web page in a window. The URL given to the string constructor is loaded into the web
 * view when the nib wakes. Closing by title bar or code goes through Close, which sets the public
 * Running field to false.
 */
using System;
using AppKit;
using Foundation;
using WebKit;

namespace DravoTia
{
    public partial class migrateManCheckoutController : NSWindowController
    {
        /// <summary>
        /// Set only by the string constructor.
        /// </summary>
        private string url;
        public bool Running = true;

        #region Constructors

        // Called when created from unmanaged code
        public migrateManCheckoutController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public migrateManCheckoutController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public migrateManCheckoutController(string url) : base("migrateManCheckout")
        {
            Initialize();
            this.url = url;
        }
        // Shared initialization code
        private void Initialize()
        {

        }
        #endregion
        public new migrateManCheckout Window => (migrateManCheckout) base.Window;

        public override void Close()
        {
            base.Close();
            Window.Close();
            Running = false;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Turns off cascading so the window keeps its nib position instead of being offset
            // from earlier windows.
            ShouldCascadeWindows = false;
            var w = Window;
            w.WindowShouldClose += sender =>
            {
                Close();
                return true;
            };

            // Loading starts here rather than in the constructor because the outlet exists only
            // after the nib has loaded.
            webControl1.MainFrameUrl = this.url;
        }
    }
}
