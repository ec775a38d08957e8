/*
 * Shows the album chooser window. When the nib loads, fifteen album views from
 * ucGooglePhotosAlbumsController are added to a container inside a scroll view and stacked top to
 * bottom. After each addition, layoutPhoto repositions every view and reports the Y left below the
 * stack. The scroll view's document view grows by one album height whenever that room is used up,
 * and the vertical scroller appears once there are six or more albums. The Done and refresh
 * actions only show alerts, and closing goes through Close, which clears Running.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace DravoTia
{
	public partial class chooseGPalbumsController : NSWindowController
	{
        /// <summary>
        /// pbmMain and pathT are stored only to be passed to each album controller this window
        /// creates.
        /// </summary>
        private MainWindowController pbmMain;
       
        private pbmPath pathT;
        /// <summary>
        /// The scroll view's document view; its height sets how far the content can scroll.
        /// </summary>
        NSView docView;
        bool running = true;

        #region Constructors

        // Called when created from unmanaged code
        public chooseGPalbumsController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public chooseGPalbumsController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public chooseGPalbumsController(pbmPath pathL, MainWindowController pbmMainL) : base("chooseGPalbums")
        {
            Initialize();
            // These fields are set after Initialize but before the nib loads, so AwakeFromNib sees
            // them.
            pbmMain = pbmMainL;
            pathT = pathL;
        }

        // Shared initialization code

        private void Initialize()
        {


        }
        #endregion

        public new chooseGPalbums Window => (chooseGPalbums)base.Window;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            var w = Window;
            w.WindowShouldClose += sender =>
            {
                Close();
                return true;
            };

            try
            {
                InvokeOnMainThread(() =>
                {
                    // InvokeOnMainThread waits for the block to finish, so docView is set before
                    // the loop reads it.
                    docView = photoscroll.DocumentView as NSView;
                });
               
                for (int ibx = 0; ibx < 15; ibx++)
                {
                    var ucGphotosDisplay = new ucGooglePhotosAlbumsController(pathT, pbmMain);
                    nsflpContainer_photo.AddSubview(ucGphotosDisplay.View);

                    // Relayout after every addition. The return value is the origin Y that a next
                    // view of the same height would get.
                    var height = layoutPhoto();

                    Console.WriteLine("ht : >"+ height);
                    // Zero or below means the stack has reached the container's bottom, so the
                    // document view grows by this album's height.
                    if (height <= 0)
                    {
                        docView.SetFrameSize(new CGSize(docView.Frame.Size.Width, docView.Frame.Size.Height + ucGphotosDisplay.View.Frame.Height));
                        Console.WriteLine("Scroll bar will be shown" + (docView.Frame.Size.Height + ucGphotosDisplay.View.Frame.Height).ToString());

                    }
                    else
                    {
                        Console.WriteLine("Scroll bar will be NOT BE shown" + (docView.Frame.Size.Height + ucGphotosDisplay.View.Frame.Height).ToString());
                    }

                }
              
            }
            catch (Exception)
            {
            }


        }
        public float layoutPhoto()
        {
            
            // Needs at least one subview, because the first view's height sets the starting Y.
            NSView[] contentViews = nsflpContainer_photo.Subviews;
           

            var subviewLen = nsflpContainer_photo.Subviews.Length;
            // Five or fewer albums hide the scroller; from six on it is shown.
            if (subviewLen < 6)
            {
                InvokeOnMainThread(() =>
                {
                    photoscroll.HasVerticalScroller = false;
                });

            }
            else if (subviewLen >= 6) { InvokeOnMainThread(() =>
            {
                photoscroll.HasVerticalScroller = true;
            }); }
            // AppKit's origin is at the bottom left, so the first view is placed with its top at
            // the container's top. For example, with a container 500 high and views 100 high,
            // views land at Y 400, 300, 200 and 100. After four views the method returns 0, which
            // triggers the growth in AwakeFromNib.
            var frameBound = new CGPoint(0, nsflpContainer_photo.Bounds.Size.Height - contentViews[0].Frame.Height);

            foreach (var contentView in contentViews)
            {

                var toFrame = new CGRect(frameBound.X, frameBound.Y, contentView.Frame.Width, contentView.Frame.Height);
                animateView(contentView, toFrame);


                // Each view's height is subtracted so that the next view sits directly below it
                // with no gap.
                frameBound.Y = frameBound.Y - contentView.Frame.Height - 0;

            }
            return (float)frameBound.Y;

        }
        private void animateView(NSView subView, CGRect toFrame)
        {
            // Sets the frame directly; nothing is animated.
            subView.Frame = toFrame;
        }

        public bool Running
        {
            get { return running; }
            private set { running = value; }

        }
        /// <summary>
        /// Closes the controller and its window, then clears Running.
        /// </summary>
        public override void Close()
        {
            base.Close();
            Window.Close();
            Running = false;
        }
        partial void doneClick(NSObject sender)
        {
           
            try
            {
                // Runs a modal alert that blocks until it is dismissed.
                NSAlert.WithMessage("Done", "Ok", "", "", "").RunModal();
            }
            catch (Exception)
            {

            
            }
        }
        partial void refreshImageClick(NSObject sender)
        {


            try
            {
                NSAlert.WithMessage("Ref", "Ok", "", "", "").RunModal();
            }
            catch (Exception)
            {

                
            }
        }
    }
}
