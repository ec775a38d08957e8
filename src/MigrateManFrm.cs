/*
 * Window subclass built either from a native handle or from a nib coder; both paths call
 * Initialize, whose body is empty.
 */
using System;
using AppKit;
using Foundation;

namespace DravoTia
{
    [Register("MigrateManFrm")]
    public partial class MigrateManFrm : NSWindow
    {
        public MigrateManFrm(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MigrateManFrm(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
    }
}
