namespace DravoTia {
    using AppKit;
    using Foundation;

    partial class TempOneNSfolderUc {
        private void ReleaseDesignerOutlets ()
        {
        }
    }
}
