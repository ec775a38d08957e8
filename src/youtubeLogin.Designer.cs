namespace DravoTia
{
	using System.CodeDom.Compiler;
	using Foundation;
	using System;
	using CoreGraphics;
    using AppKit;

    [Register("youtubeLogin")]
    public class youtubeLogin : AppKit.NSWindow
    {
        public youtubeLogin(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public youtubeLogin(Foundation.NSCoder coder) : base(coder)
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
}
