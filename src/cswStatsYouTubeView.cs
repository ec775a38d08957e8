using System;

using Foundation;
using AppKit;

using System.Net.Http;
using System.Web;
using System.Xml.XPath;
using Google.Apis.Drive.v2;
using Newtonsoft.Json;

using Google.GData.Photos;
using Google.GData.Client;

namespace DravoTia
{
    public partial class cswStatsYouTube : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public cswStatsYouTube(IntPtr handle)
            : base(handle)
        {
            // The runtime uses this constructor when it wraps a native view object that already
            // exists. Initialize is shared by both constructors, so setup placed there runs
            // however the view is made.
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public cswStatsYouTube(NSCoder coder)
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
