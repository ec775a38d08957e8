using System;

using Foundation;
using AppKit;

namespace DravoTia
{
    public partial class SettingsTipBalloon : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public SettingsTipBalloon(IntPtr handle)
            : base(handle)
        {
            // Every constructor runs Initialize, so setup placed there works whether the view
            // comes from code or from the nib.
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public SettingsTipBalloon(NSCoder coder)
            : base(coder)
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
