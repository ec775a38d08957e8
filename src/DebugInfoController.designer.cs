using Foundation;

namespace DravoTia
{
    [Register("DebugInfoController")]
    partial class DebugInfoController
    {
        [Outlet]
        AppKit.NSButton chkdebug { get; set; }

        [Outlet]
        AppKit.NSImageView nspbBusy { get; set; }

        [Outlet]
        AppKit.NSButton senderrorbtn { get; set; }

        [Outlet]
        AppKit.NSTextField txtbx1 { get; set; }

        [Outlet]
        AppKit.NSTextField txtemailaddress { get; set; }

        [Action("SendReport:")]
        partial void SendReport(Foundation.NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (txtbx1 != null)
            {
                txtbx1.Dispose();
                txtbx1 = null;
            }

            if (senderrorbtn != null)
            {
                senderrorbtn.Dispose();
                senderrorbtn = null;
            }

            if (nspbBusy != null)
            {
                nspbBusy.Dispose();
                nspbBusy = null;
            }

            if (chkdebug != null)
            {
                chkdebug.Dispose();
                chkdebug = null;
            }

            if (txtemailaddress != null)
            {
                txtemailaddress.Dispose();
                txtemailaddress = null;
            }
        }
    }
}
