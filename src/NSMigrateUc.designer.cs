namespace DravoTia {
    using System.CodeDom.Compiler;
    using System.Xml.XPath;
    using System.Xml.Xsl;
    using AppKit;
    using Foundation;
    using Facebook;
    using System.Net.NetworkInformation;

    [Register ("NSMigrateUc")]
    partial class NSMigrateUc {
        private void ReleaseDesignerOutlets ()
        {
        }
    }
}
