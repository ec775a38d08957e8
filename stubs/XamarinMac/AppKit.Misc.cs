// Stand-in for Xamarin.Mac (AppKit): cells, images, fonts, colours, text attributes, workspace, popover, toolbar.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSEvent : NSObject { }
	public class NSText : NSView { }

	public class NSImage : NSObject
	{
		public string Name { get; private set; }
		public CGSize Size { get; set; }
		/// <summary>
		/// Every name gives a new image here, even a name no resource has, whereas AppKit's
		/// ImageNamed returns null for a name it cannot find.
		/// </summary>
		public static NSImage ImageNamed(string name) => new NSImage { Name = name };
		public void Draw(CGRect dstSpacePortionRect, CGRect srcSpacePortionRect, NSCompositingOperation op, nfloat requestedAlpha, bool respectContextIsFlipped, NSDictionary hints) { }
		public override string ToString() => Name ?? "image";
	}

	public class NSFont : NSObject
	{
		public nfloat PointSize { get; private set; }
		public static nfloat SmallSystemFontSize => 11;
		public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont { PointSize = fontSize };
	}

	public class NSColor : NSObject
	{
		readonly string name;
		NSColor(string n) { name = n; }
		public static NSColor Blue { get; } = new NSColor("blue");
		public static NSColor Black { get; } = new NSColor("black");
		public static NSColor White { get; } = new NSColor("white");
		public void Set() { }
		public override string ToString() => name;
	}

	public static class NSGraphics
	{
		public static void RectFill(CGRect rect) { }
	}

	public static class NSStringAttributeKey
	{
		public static NSString Font { get; } = new NSString("NSFont");
		public static NSString ForegroundColor { get; } = new NSString("NSColor");
		public static NSString Link { get; } = new NSString("NSLink");
		public static NSString ParagraphStyle { get; } = new NSString("NSParagraphStyle");
		public static NSString UnderlineStyle { get; } = new NSString("NSUnderline");
	}

	public class NSParagraphStyle : NSObject
	{
		public NSLineBreakMode LineBreakMode { get; set; }
		public NSTextAlignment Alignment { get; set; }
	}

	public class NSMutableParagraphStyle : NSParagraphStyle { }

	public class NSWorkspace : NSObject
	{
		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();
		public bool OpenUrl(NSUrl url) => Open(url.AbsoluteString);
		public bool OpenFile(string fullPath) => Open(fullPath);
		/// <summary>
		/// Prints the path or URL and reports success without opening anything, whereas NSWorkspace
		/// hands it to an app that opens it and can return false.
		/// </summary>
		bool Open(string what)
		{
			Console.WriteLine("[workspace] open " + what);
			return true;
		}
	}

	public class NSPopover : NSResponder
	{
		public NSViewController ContentViewController { get; set; }
		public NSPopoverBehavior Behavior { get; set; }
		public void Show(CGRect relativeToRect, NSView positioningView, NSRectEdge preferredEdge)
		{
			var v = ContentViewController?.View;
			var texts = v?.Subviews.OfType<NSTextField>().Select(t => t.StringValue).Where(t => t != "") ?? new string[0];
			Console.WriteLine("[popover] " + (v ?? (object)ContentViewController)?.GetType().Name + (texts.Any() ? ": " + string.Join(" | ", texts) : ""));
			// It lies in a window of its own (not key), so the labels its controller fills later print too.
			if (v != null)
				new NSWindow { IsVisible = true }.ContentView.AddSubview(v);
		}
	}

	public class NSToolbar : NSObject
	{
		public string SelectedItemIdentifier { get; set; }
	}

	public class NSToolbarItem : NSObject { }

	public class NSCell : NSObject
	{
		public NSCell() { }
		public NSCell(string aString) { StringValue = aString; }
		public NSCell(NSImage image) { Image = image; }
		public NSCellStateValue State { get; set; }
		public NSLineBreakMode LineBreakMode { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Editable { get; set; }
		public NSFont Font { get; set; }
		public NSTextAlignment Alignment { get; set; }
		public string StringValue { get; set; } = "";
		public string Title { get => StringValue; set => StringValue = value; }
		public NSImage Image { get; set; }
		public NSCellType CellType { get; set; }
		/// <summary>
		/// This is always zero here; AppKit works the size out from the cell's content and font.
		/// </summary>
		public virtual CGSize CellSize => new CGSize(0, 0);
		public virtual CGRect TitleRectForBounds(CGRect theRect) => theRect;
		public virtual void EditWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, NSEvent theEvent) { }
		public virtual void SelectWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, nint selStart, nint selLength) { }
		public virtual void DrawWithFrame(CGRect cellFrame, NSView inView) { }
	}

	public class NSActionCell : NSCell
	{
		public NSActionCell() { }
		public NSActionCell(string aString) : base(aString) { }
		public NSActionCell(NSImage image) : base(image) { }
	}

	public class NSTextFieldCell : NSActionCell
	{
		public NSTextFieldCell() { }
		/// <summary>
		/// The handle is dropped and NSObject draws a new one, whereas Xamarin.Mac wraps the native
		/// object that the handle names.
		/// </summary>
		public NSTextFieldCell(IntPtr handle) { }
		public NSTextFieldCell(NSCoder coder) { }
		public NSTextFieldCell(string aString) : base(aString) { }
		public NSTextFieldCell(NSImage image) : base(image) { }
		public NSTextFieldBezelStyle BezelStyle { get; set; }
		public string PlaceholderString { get; set; }
		public bool DrawsBackground { get; set; }
		public NSColor BackgroundColor { get; set; }
	}

	public class NSButtonCell : NSActionCell
	{
		// The cells of the radio group (a radio-mode NSMatrix in the nib) this cell is in; null when it is on its own.
		internal NSButtonCell[] radioGroup;
		internal event EventHandler Activated;

		// A radio cell turns on and the others of its group off; then the cell sends its action.
		public void PerformClick(NSObject sender)
		{
			if (!Enabled)
				return;
			if (radioGroup == null)
				State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
			else
				foreach (var cell in radioGroup)
					cell.State = cell == this ? NSCellStateValue.On : NSCellStateValue.Off;
			Activated?.Invoke(this, EventArgs.Empty);
		}
	}

	public class NSMenuItemCell : NSButtonCell { }
	public class NSPopUpButtonCell : NSMenuItemCell { }
}
