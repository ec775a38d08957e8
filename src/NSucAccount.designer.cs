namespace DravoTia {
    using AppKit;
    using Foundation;

    [Register ("NSucAccount")]
    partial class NSucAccount {
        private void ReleaseDesignerOutlets ()
        {
        }
    }
}
