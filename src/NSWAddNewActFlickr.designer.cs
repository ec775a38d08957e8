namespace DravoTia {
    using AppKit;
    using Foundation;

    partial class NSWAddNewActFlickr {
        private void ReleaseDesignerOutlets ()
        {
        }
    }
}
