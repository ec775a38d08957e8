using Foundation;

namespace DravoTia
{
    [Register("youtubeLoginController")]
    partial class youtubeLoginController
    {
        [Outlet]
        WebKit.WebView youTubeWeb { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (youTubeWeb != null)
            {
                youTubeWeb.Dispose();
                youTubeWeb = null;
            }
        }
    }
}
