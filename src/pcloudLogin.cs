/*
 * Declares the pcloudLogin window class registered for its nib. It adds nothing beyond the base
 * constructors, and AwakeFromNib only calls the base.
 */
using System;
using AppKit;
using Foundation;
namespace DravoTia
{
	[Register ("pcloudLogin")]
    public class pcloudLogin : NSWindow

    {
        #region Constructors
        public pcloudLogin (IntPtr handle): base (handle)
		{
		}
        
        [Export ("initWithCoder:")]
        public pcloudLogin(NSCoder coder): base (coder)
		{
		}
        #endregion
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            

        }

    }
}
