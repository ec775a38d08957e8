using System;

using Foundation;
using AppKit;

namespace DravoTia
{
    public partial class SettingsTipBalloonController : NSViewController
    {
        /// <summary>
        /// This is static, so every balloon shares one text; the latest constructor call decides
        /// what the next AwakeFromNib shows.
        /// </summary>
        public static string Tiptext;
        #region Constructors

        // Called when created from unmanaged code
        public SettingsTipBalloonController(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public SettingsTipBalloonController(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public SettingsTipBalloonController(string text)
            : base("SettingsTipBalloon", NSBundle.MainBundle)
        {
            Initialize();
            Tiptext = text;
        }

        // Shared initialization code
        void Initialize()
        {
        }
        #endregion

        //strongly typed view accessor
        public new SettingsTipBalloon View
        {
            get
            {
                return (SettingsTipBalloon)base.View;
            }
        }

        public override void AwakeFromNib()
        {
            // Tiptext is set in the constructor before the nib loads, so the label shows the text
            // that was passed in.
            textlabel.StringValue = Tiptext;
        }
    }
}
