// Stand-in for Xamarin.Mac (AppKit): application, modal sessions, alerts, open panels and the status-bar menu,
// answered through the headless main loop (Runtime.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	/// <summary>
	/// Where AppKit shows alerts, panels and windows on screen, this stub prints them and reads
	/// each answer as a typed input line.
	/// </summary>
	public class NSApplication : NSResponder
	{
		public static NSApplication SharedApplication { get; } = new NSApplication();

		public static void Init() => MainLoop.Init();

		public static void Main(string[] args)
		{
			MainLoop.Init();
			var t = Nib.Registered("AppDelegate", typeof(NSApplicationDelegate));
			var d = (NSApplicationDelegate)Activator.CreateInstance(t, true);
			d.DidFinishLaunching(new NSNotification());
			MainLoop.Run();
		}

		public void Terminate(NSObject sender) => MainLoop.Exit();

		public IntPtr BeginModalSession(NSWindow theWindow)
		{
			theWindow.MakeKeyAndOrderFront(this);
			return theWindow.Handle;
		}

		// One step of a modal session: queued main-thread work, else one line of input.
		public nint RunModalSession(IntPtr session)
		{
			var w = MainLoop.Windows.FirstOrDefault(x => x.Handle == session);
			if (w == null)
				return (nint)(long)NSRunResponse.Stopped;
			if (!MainLoop.Drain())
				MainLoop.Execute(MainLoop.NextLine());
			return (nint)(long)(w.IsVisible ? NSRunResponse.Continues : NSRunResponse.Stopped);
		}

		/// <summary>
		/// Does nothing here; in AppKit it ends the modal session.
		/// </summary>
		public void EndModalSession(IntPtr session) { }
	}

	public struct NSModalSession
	{
		readonly IntPtr handle;
		NSModalSession(IntPtr h) { handle = h; }
		public static implicit operator NSModalSession(IntPtr p) => new NSModalSession(p);
		public static implicit operator IntPtr(NSModalSession s) => s.handle;
	}

	public class NSApplicationDelegate : NSObject
	{
		public virtual void DidFinishLaunching(NSNotification notification) { }
		public virtual bool ApplicationShouldHandleReopen(NSApplication sender, bool hasVisibleWindows) => true;
	}

	public class NSAlert : NSObject
	{
		readonly List<NSButton> buttons = new List<NSButton>();
		bool legacy;

		public string MessageText { get; set; } = "";
		public string InformativeText { get; set; } = "";

		public NSButton AddButton(string title)
		{
			var b = new NSButton { Title = title };
			buttons.Add(b);
			return b;
		}

		public static NSAlert WithMessage(string message, string defaultButton, string alternateButton, string otherButton, string full)
		{
			var a = new NSAlert { MessageText = message ?? "", InformativeText = full ?? "", legacy = true };
			a.AddButton(string.IsNullOrEmpty(defaultButton) ? "OK" : defaultButton);
			foreach (var b in new[] { alternateButton, otherButton })
				if (!string.IsNullOrEmpty(b))
					a.AddButton(b);
			return a;
		}

		public nint RunSheetModal(NSWindow window) => RunModal();

		// Prints the alert; the next input line is the number of the button pressed (1 = first).
		public nint RunModal()
		{
			nint result = 0;
			MainLoop.Invoke(() => {
				if (buttons.Count == 0)
					AddButton("OK");
				var text = "[alert] " + MessageText + (InformativeText.Length > 0 ? "\n        " + InformativeText : "") + "\n        buttons:";
				for (int i = 0; i < buttons.Count; i++)
					text += " " + (i + 1) + ")" + buttons[i].Title;
				MainLoop.Print(text);
				int n;
				while (!int.TryParse(MainLoop.NextLine().Trim(), out n) || n < 1 || n > buttons.Count)
					MainLoop.Print("[alert] answer with a button number 1-" + buttons.Count);
				result = legacy ? new[] { 1, 0, -1 }[n - 1] : 999 + n;
			});
			return result;
		}
	}

	public class NSSavePanel : NSPanel
	{
		public string[] AllowedFileTypes { get; set; }
		protected string[] chosen = new string[0];

		// Asked once the current event is done: the next input line is the path (empty = Cancel).
		public void BeginSheet(NSWindow window, Action<nint> onComplete)
		{
			MainLoop.Post(() => {
				MainLoop.Print("[" + (this is NSOpenPanel ? "open" : "save") + " panel] " + Describe() + " - answer with a path, empty line = Cancel");
				var path = MainLoop.NextLine().Trim();
				// Any typed path is taken, with no check of the allowed types or, for an open
				// panel, that the path exists, unlike AppKit.
				chosen = path.Length == 0 ? new string[0] : new[] { path };
				onComplete(path.Length == 0 ? 0 : 1);
			});
		}

		protected virtual string Describe() => AllowedFileTypes == null ? "" : "types: " + string.Join(", ", AllowedFileTypes);
	}

	public class NSOpenPanel : NSSavePanel
	{
		public bool CanChooseDirectories { get; set; }
		public bool CanChooseFiles { get; set; } = true;
		public string[] Filenames => chosen;
		protected override string Describe() => "choose " + (CanChooseDirectories ? CanChooseFiles ? "files or folders " : "a folder " : "files ") + base.Describe();
	}

	public class NSStatusBar : NSObject
	{
		internal readonly List<NSStatusItem> Items = new List<NSStatusItem>();
		public static NSStatusBar SystemStatusBar { get; } = new NSStatusBar();

		/// <summary>
		/// The length is ignored here; AppKit uses it as the item's width in the menu bar.
		/// </summary>
		public NSStatusItem CreateStatusItem(nfloat length)
		{
			var i = new NSStatusItem();
			Items.Add(i);
			return i;
		}
	}

	public class NSStatusItem : NSObject
	{
		public NSMenu Menu { get; set; }
		public NSImage Image { get; set; }
		public bool HighlightMode { get; set; }
	}

	public class NSMenu : NSObject
	{
		internal readonly List<NSMenuItem> Items = new List<NSMenuItem>();
		public void AddItem(NSMenuItem newItem) => Items.Add(newItem);
	}

	public class NSMenuItem : NSObject
	{
		public NSMenuItem(string title) { Title = title; }
		/// <summary>
		/// A plain item with an empty title here, not a separator item as in AppKit.
		/// </summary>
		public static NSMenuItem SeparatorItem => new NSMenuItem("");
		public string Title { get; set; }
		public NSImage Image { get; set; }
		public NSCellStateValue State { get; set; }
		public event EventHandler Activated;
		internal void Activate() => Activated?.Invoke(this, EventArgs.Empty);
	}
}
