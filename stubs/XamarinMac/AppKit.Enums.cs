// Stand-in for Xamarin.Mac (AppKit): enumerations with Cocoa's values.
using System;

namespace AppKit
{
	public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }
	public enum NSAlertButtonReturn : long { First = 1000, Second = 1001, Third = 1002 }
	public enum NSRunResponse : long { Stopped = -1000, Aborted = -1001, Continues = -1002 }
	public enum NSCellType : ulong { Null, Text, Image, TextCell = Text }
	public enum NSTextFieldBezelStyle : ulong { Square, Rounded }
	public enum NSTextAlignment : ulong { Left = 0, Right = 1, Center = 2, Justified = 3, Natural = 4 }
	public enum NSLineBreakMode : ulong { ByWordWrapping, CharWrapping, Clipping, TruncatingHead, TruncatingTail, TruncatingMiddle }
	public enum NSRectEdge : ulong { MinXEdge, MinYEdge, MaxXEdge, MaxYEdge }
	public enum NSPopoverBehavior : long { ApplicationDefined, Transient, Semitransient }
	public enum NSCompositingOperation : ulong { Clear, Copy, SourceOver }

	/// <summary>
	/// Only these two combined values are declared; AppKit's enum also has separate date, era and
	/// time-zone flags.
	/// </summary>
	[Flags]
	public enum NSDatePickerElementFlags : ulong { HourMinute = 0xc, HourMinuteSecond = 0xe }
}
