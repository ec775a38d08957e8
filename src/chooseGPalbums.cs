using System;

using Foundation;
using AppKit;

namespace DravoTia
{
    [Register ("chooseGPalbums")]
    public partial class chooseGPalbums :NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public chooseGPalbums(IntPtr handle) : base(handle)
        {
            // Both construction paths run Initialize, so setup placed there applies whether the
            // window comes from a handle or from the XIB.
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public chooseGPalbums(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        private void Initialize()
        {


        }
        #endregion
    }
}
