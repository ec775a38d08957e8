namespace DravoTia {
    using AppKit;
    using Foundation;

    partial class MainWindow {
        private void ReleaseDesignerOutlets ()
        {
        }
    }
}
