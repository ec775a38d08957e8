using System;

using Foundation;
using AppKit;

namespace DravoTia
{
    public partial class learnPbmChat : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public learnPbmChat(IntPtr handle)
            : base(handle)
        {
            // Both constructors call Initialize, so window setup placed there runs whether the
            // window comes from code or from the nib.
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public learnPbmChat(NSCoder coder)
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
