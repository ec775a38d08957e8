// Stand-in for Xamarin.Mac (AppKit): the controls src uses as outlets; each keeps its state.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	/// <summary>
	/// Nothing is drawn here: each control only keeps the values set on it and raises its events
	/// when clicked.
	/// </summary>
	public class NSButton : NSControl
	{
		public NSCellStateValue State { get; set; }
		public NSImage Image { get; set; }
		public string Title { get; set; } = "";
		public NSAttributedString AttributedTitle { get => new NSAttributedString(Title); set => Title = value?.Value ?? ""; }
		public override void PerformClick(NSObject sender)
		{
			if (!Enabled)
				return;
			// Every button but a pop-up flips between on and off when clicked here, while in
			// AppKit a momentary push button keeps its state.
			if (!(this is NSPopUpButton))
				State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
			base.PerformClick(sender);
		}
	}

	public class NSPopUpButton : NSButton
	{
		public readonly List<(string Title, nint Tag)> Items = new List<(string, nint)>();
		public nint IndexOfSelectedItem { get; private set; } = -1;
		public string TitleOfSelectedItem => IndexOfSelectedItem < 0 ? null : Items[(int)IndexOfSelectedItem].Title;
		public nint SelectedTag => IndexOfSelectedItem < 0 ? -1 : Items[(int)IndexOfSelectedItem].Tag;
		public void AddItem(string title) => Items.Add((title, 0));
		public void SelectItem(nint index)
		{
			IndexOfSelectedItem = index >= 0 && index < Items.Count ? index : -1;
			if (IndexOfSelectedItem >= 0)
				Title = TitleOfSelectedItem;
		}
		public void SetTitle(string aString)
		{
			if (Items.All(i => i.Title != aString))
				AddItem(aString);
			SelectItem(Items.FindIndex(i => i.Title == aString));
		}
	}

	public class NSTextField : NSControl
	{
		public NSTextFieldCell Cell { get; set; } = new NSTextFieldCell();
		public bool Selectable { get; set; } = true;
		public bool Editable { get; set; } = true;
		public bool AllowsEditingTextAttributes { get; set; }
		public bool DrawsBackground { get; set; }
		public NSColor BackgroundColor { get; set; }
		public event EventHandler EditingEnded;
		// Clicking a selectable label whose attributed text holds a link opens it, as Cocoa does.
		public override void PerformClick(NSObject sender)
		{
			if (link != null && Selectable && AllowsEditingTextAttributes)
				NSWorkspace.SharedWorkspace.OpenUrl(link);
			else
				base.PerformClick(sender);
		}
		public virtual void DidEndEditing(NSNotification notification) => EditingEnded?.Invoke(this, EventArgs.Empty);
	}

	public class NSSecureTextField : NSTextField { }

	public class NSComboBox : NSTextField
	{
		readonly List<NSObject> items = new List<NSObject>();
		public bool UsesDataSource { get; set; }
		public bool Completes { get; set; }
		public NSComboBoxDataSource DataSource { get; set; }
		public nint SelectedIndex { get; private set; } = -1;
		public nint Count => UsesDataSource ? (DataSource?.ItemCount(this) ?? 0) : items.Count;
		public NSObject GetItemObject(nint index) => UsesDataSource ? DataSource?.ObjectValueForItem(this, index) : items[(int)index];
		public NSObject SelectedValue => SelectedIndex < 0 ? null : GetItemObject(SelectedIndex);
		public void Add(NSObject obj) => items.Add(obj);
		public void SelectItem(nint itemIndex)
		{
			SelectedIndex = itemIndex >= 0 && itemIndex < Count ? itemIndex : -1;
			if (SelectedIndex >= 0)
				StringValue = SelectedValue?.ToString() ?? "";
		}
	}

	public class NSComboBoxDataSource : NSObject
	{
		public virtual string CompletedString(NSComboBox comboBox, string uncompletedString) => null;
		public virtual nint IndexOfItem(NSComboBox comboBox, string value) => -1;
		public virtual nint ItemCount(NSComboBox comboBox) => 0;
		public virtual NSObject ObjectValueForItem(NSComboBox comboBox, nint index) => null;
	}

	public class NSImageView : NSControl
	{
		public NSImageView() { }
		public NSImageView(IntPtr handle) : base(handle) { }
		public NSImage Image { get; set; }
	}

	public class NSLevelIndicator : NSControl { }
	public class NSMatrix : NSControl { }
	public class NSScroller : NSControl { }

	public class NSDatePicker : NSControl
	{
		// The picker's text is its date, so typing a date or time sets it and `show` prints it.
		public NSDate DateValue
		{
			// Text that does not parse gives the current time, and the setter keeps only minutes,
			// so seconds are lost; AppKit stores the exact date.
			get => new NSDate(DateTime.TryParse(StringValue, out var d) ? d : DateTime.Now);
			set => StringValue = value.Value.ToString("yyyy-MM-dd HH:mm");
		}
		public NSDatePickerElementFlags DatePickerElements { get; set; }
	}

	public class NSProgressIndicator : NSView
	{
		public double DoubleValue { get; set; }
	}

	public class NSScrollView : NSView
	{
		public bool HasVerticalScroller { get; set; }
		public NSView DocumentView { get; } = new NSView();
		public NSScrollView() { AddSubview(DocumentView); }
	}

	public class NSBox : NSView { }
}
