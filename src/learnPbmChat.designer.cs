using Foundation;

namespace DravoTia
{
    [Register("learnPbmChatController")]
    partial class learnPbmChatController
    {
        [Outlet]
        AppKit.NSButton nschkbxlearnPbm { get; set; }

        [Outlet]
        WebKit.WebView webview { get; set; }

        [Action("CheckboxChangedAction:")]
        void CheckboxChangedAction(NSObject sender)
        {
            chkbxlearnPbm_CheckedChanged(sender);
        }

        void ReleaseDesignerOutlets()
        {
            if (nschkbxlearnPbm != null)
            {
                nschkbxlearnPbm.Dispose();
                nschkbxlearnPbm = null;
            }

            if (webview != null)
            {
                webview.Dispose();
                webview = null;
            }
        }
    }

    [Register("learnPbmChat")]
    partial class learnPbmChat
    {
        void ReleaseDesignerOutlets()
        {
        }
    }
}
