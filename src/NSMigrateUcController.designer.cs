namespace DravoTia {
    using System.CodeDom.Compiler;
    using System.Xml.XPath;
    using System.Xml.Xsl;
    using AppKit;
    using Foundation;
    using Facebook;
    using System.Net.NetworkInformation;

    [Register ("NSMigrateUcController")]
    partial class NSMigrateUcController {
        
        [Outlet]
        AppKit.NSImageView acc_icon { get; set; }
        
        [Outlet]
        AppKit.NSTextField migrate_accnm { get; set; }
        
        [Outlet]
        AppKit.NSButton nschkBox { get; set; }
        
        [Outlet]
        AppKit.NSButton nschkDropbox { get; set; }
        
        [Outlet]
        AppKit.NSButton nschkFacebook { get; set; }
        
        [Outlet]
        AppKit.NSButton nschkFlickr { get; set; }
        
        [Outlet]
        AppKit.NSButton nschkGoogleDrive { get; set; }
        
        [Outlet]
        AppKit.NSButton nschkMycomputer { get; set; }
        
        [Outlet]
        AppKit.NSButton nschkPhotoBucket { get; set; }
        
        [Outlet]
        AppKit.NSButton nschkPicasa { get; set; }
        
        [Outlet]
        AppKit.NSButton nschkSkydrive { get; set; }
        
        [Outlet]
        AppKit.NSButton nschkSmugMug { get; set; }
        
        [Outlet]
        AppKit.NSTextField nslblActualName { get; set; }
        
        void ReleaseDesignerOutlets ()
        {
            if (nschkFlickr != null) {
                nschkFlickr.Dispose ();
                nschkFlickr = null;
            }

            if (nschkPicasa != null) {
                nschkPicasa.Dispose ();
                nschkPicasa = null;
            }

            if (nschkSmugMug != null) {
                nschkSmugMug.Dispose ();
                nschkSmugMug = null;
            }

            if (nschkSkydrive != null) {
                nschkSkydrive.Dispose ();
                nschkSkydrive = null;
            }

            if (nschkDropbox != null) {
                nschkDropbox.Dispose ();
                nschkDropbox = null;
            }

            if (nschkBox != null) {
                nschkBox.Dispose ();
                nschkBox = null;
            }

            if (nschkPhotoBucket != null) {
                nschkPhotoBucket.Dispose ();
                nschkPhotoBucket = null;
            }

            if (nschkFacebook != null) {
                nschkFacebook.Dispose ();
                nschkFacebook = null;
            }

            if (nschkGoogleDrive != null) {
                nschkGoogleDrive.Dispose ();
                nschkGoogleDrive = null;
            }

            if (nschkMycomputer != null) {
                nschkMycomputer.Dispose ();
                nschkMycomputer = null;
            }

            if (migrate_accnm != null) {
                migrate_accnm.Dispose ();
                migrate_accnm = null;
            }

            if (nslblActualName != null) {
                nslblActualName.Dispose ();
                nslblActualName = null;
            }

            if (acc_icon != null) {
                acc_icon.Dispose ();
                acc_icon = null;
            }
        }
    }
}
