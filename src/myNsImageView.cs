/*
 * Image view that forwards each mouse-down click to its superview's linkClicked handler.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;

namespace DravoTia
{
	[Register("myNsImageView")]
	public partial class myNsImageView : NSImageView
	{
		public myNsImageView (IntPtr handle) : base(handle)
		{
		}

		public override void MouseUp (NSEvent theEvent)
		{
			base.MouseUp(theEvent);
		}

		public override void MouseDown (NSEvent theEvent)
		{
			base.MouseDown(theEvent);
			// The base handler runs first. activateLblCl then casts Superview to NSucAccount,
			// which throws if the view sits inside any other parent.
			activateLblCl ();
		}

		public delegate void ClickedEventHandler();
		public event ClickedEventHandler Clicked;

		public void activateLblCl()
		{
			((NSucAccount)this.Superview).linkClicked (this);
		}
	}
}
