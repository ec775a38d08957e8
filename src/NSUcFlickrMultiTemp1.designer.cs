namespace DravoTia {
    using AppKit;
    using Foundation;

    [Register ("NSUcFlickrMultiTemp1")]
    partial class NSUcFlickrMultiTemp1 {
        private void ReleaseDesignerOutlets ()
        {
        }
    }
}
