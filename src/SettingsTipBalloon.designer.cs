using Foundation;

namespace DravoTia
{
    [Register("SettingsTipBalloonController")]
    partial class SettingsTipBalloonController
    {
        [Outlet]
        AppKit.NSTextField textlabel { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (textlabel != null)
            {
                textlabel.Dispose();
                textlabel = null;
            }
        }
    }

    [Register("SettingsTipBalloon")]
    partial class SettingsTipBalloon
    {
        void ReleaseDesignerOutlets()
        {
        }
    }
}
