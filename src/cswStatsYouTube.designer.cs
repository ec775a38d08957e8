using Foundation;

namespace DravoTia
{
    [Register("cswStatsYouTubeController")]
    partial class cswStatsYouTubeController
    {
        [Outlet]
        AppKit.NSView nsbusyScreen { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (nsbusyScreen != null)
            {
                nsbusyScreen.Dispose();
                nsbusyScreen = null;
            }
        }
    }

    [Register("cswStatsYouTube")]
    partial class cswStatsYouTube
    {
        void ReleaseDesignerOutlets()
        {
        }
    }
}
