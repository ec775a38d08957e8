// Stand-in for Xamarin.Mac (AppKit): responder, view, control, window and the window/view controllers with nib loading
// without .xib files: the class registered under the nib name is created and every [Outlet] gets a fresh object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	/// <summary>
	/// Nothing is drawn or laid out here: frames are only stored values, and windows show and close
	/// through the headless main loop instead of on screen.
	/// </summary>
	public delegate bool NSObjectPredicate(NSObject sender);

	public class NSResponder : NSObject
	{
		public NSResponder() { }
		public NSResponder(IntPtr handle) : base(handle) { }
		public NSResponder(NSCoder coder) : base(coder) { }
		public virtual void MouseDown(NSEvent theEvent) { }
		public virtual void MouseUp(NSEvent theEvent) { }
	}

	public class NSView : NSResponder
	{
		readonly List<NSView> subviews = new List<NSView>();
		internal NSWindow contentOf;
		internal string outletName;

		public NSView() { }
		public NSView(IntPtr handle) : base(handle) { }
		public NSView(NSCoder coder) : base(coder) { }

		public CGRect Frame { get; set; }
		/// <summary>
		/// Bounds always start at the origin with the frame's size here; in AppKit bounds are
		/// separate state that can be moved or scaled.
		/// </summary>
		public CGRect Bounds => new CGRect(0, 0, Frame.Width, Frame.Height);
		public bool Hidden { get; set; }
		public string ToolTip { get; set; }
		public NSView NextKeyView { get; set; }
		public NSView Superview { get; private set; }
		public NSView[] Subviews { get { lock (subviews) return subviews.ToArray(); } }

		public NSWindow Window
		{
			get {
				var v = this;
				while (v.Superview != null)
					v = v.Superview;
				return v.contentOf;
			}
		}

		public void AddSubview(NSView aView)
		{
			aView.RemoveFromSuperview();
			lock (subviews)
				subviews.Add(aView);
			aView.Superview = this;
		}

		public void RemoveFromSuperview()
		{
			var s = Superview;
			if (s == null)
				return;
			lock (s.subviews)
				s.subviews.Remove(this);
			Superview = null;
		}

		public void SetFrameSize(CGSize newSize) => Frame = new CGRect(Frame.Location, newSize);
		public virtual void DrawRect(CGRect dirtyRect) { }
	}

	public class NSControl : NSView
	{
		string stringValue = "";

		public NSControl() { }
		public NSControl(IntPtr handle) : base(handle) { }
		public NSControl(NSCoder coder) : base(coder) { }

		public event EventHandler Activated;
		public bool Enabled { get; set; } = true;
		public NSFont Font { get; set; }
		public NSTextAlignment Alignment { get; set; }

		public string StringValue
		{
			get => stringValue;
			set {
				value = value ?? "";
				if (value == stringValue)
					return;
				stringValue = value;
				if (this is NSTextField && outletName != null)
					MainLoop.LabelChanged(this);
			}
		}

		public int IntValue
		{
			// Text that is not a whole integer gives 0 here, whereas AppKit reads a leading
			// number, so "12px" gives 12 there.
			get => int.TryParse(StringValue, out var i) ? i : 0;
			set => StringValue = value.ToString();
		}

		internal NSUrl link;

		public NSAttributedString AttributedStringValue
		{
			// Reading it returns plain text, so links and other attributes set before are not
			// returned; AppKit returns them as set.
			get => new NSAttributedString(StringValue);
			set {
				StringValue = value?.Value;
				link = (value as NSMutableAttributedString)?.Attributes.Where(a => NSStringAttributeKey.Link.Equals(a.name)).Select(a => a.value as NSUrl).FirstOrDefault();
			}
		}

		public virtual void PerformClick(NSObject sender)
		{
			if (Enabled)
				Activated?.Invoke(this, EventArgs.Empty);
		}
	}

	public class NSWindow : NSResponder
	{
		string title = "";

		public NSWindow() { ContentView = new NSView { contentOf = this }; }
		public NSWindow(IntPtr handle) : base(handle) { ContentView = new NSView { contentOf = this }; }
		public NSWindow(NSCoder coder) : this(IntPtr.Zero) { }

		public NSView ContentView { get; }
		public NSWindowController WindowController { get; internal set; }
		public bool IsVisible { get; internal set; }
		public CGRect Frame { get; set; }
		public NSObjectPredicate WindowShouldClose { get; set; }
		public NSDictionary Animations { get; set; }
		/// <summary>
		/// The window itself stands in for AppKit's animator proxy, so changes made through it
		/// apply at once, without animation.
		/// </summary>
		public NSObject Animator => this;

		public string Title
		{
			get => title;
			set {
				title = value ?? "";
				if (IsVisible)
					MainLoop.Print("[window] title: " + title);
			}
		}

		public void SetFrameOrigin(CGPoint aPoint) => Frame = new CGRect(aPoint, Frame.Size);
		public void MakeKeyAndOrderFront(NSObject sender) => MainLoop.ShowWindow(this);

		public virtual void Close()
		{
			if (IsVisible)
				MainLoop.CloseWindow(this);
		}

		internal void PerformClose()
		{
			if (WindowShouldClose == null || WindowShouldClose(this))
				Close();
		}
	}

	public class NSPanel : NSWindow { }

	public class NSWindowController : NSResponder
	{
		readonly string nibName;
		NSWindow window;

		public NSWindowController(string windowNibName) { nibName = windowNibName; }
		public NSWindowController(IntPtr handle) : base(handle) { }
		public NSWindowController(NSCoder coder) : base(coder) { }

		/// <summary>
		/// Only stored here; in AppKit, when true, each newly loaded window is offset from the last
		/// one.
		/// </summary>
		public bool ShouldCascadeWindows { get; set; } = true;

		public NSWindow Window
		{
			get {
				if (window == null && nibName != null) {
					window = (NSWindow)Nib.Create(nibName, typeof(NSWindow));
					window.WindowController = this;
					Nib.Connect(this, window.ContentView, window, nibName);
					WindowDidLoad();
				}
				return window;
			}
		}

		public virtual void ShowWindow(NSObject sender) => Window.MakeKeyAndOrderFront(sender);
		public virtual void Close() => window?.Close();
		public virtual void WindowDidLoad() { }
	}

	public class NSViewController : NSResponder
	{
		readonly string nibName;
		NSView view;

		public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull)
		{
			nibName = nibNameOrNull;
			MainLoop.ViewControllers.Add(new WeakReference<NSViewController>(this));
		}
		public NSViewController(IntPtr handle) : base(handle) { }
		public NSViewController(NSCoder coder) : base(coder) { }

		internal bool IsViewLoaded => view != null;

		public NSView View
		{
			get {
				if (view == null && nibName != null) {
					view = (NSView)Nib.Create(nibName, typeof(NSView));
					Nib.Connect(this, view, view, nibName);
				}
				return view;
			}
		}
	}

	static class Nib
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		static readonly Dictionary<string, Type[]> registered = new Dictionary<string, Type[]>();

		internal static Type Registered(string name, Type baseType)
		{
			lock (registered) {
				if (registered.Count == 0)
					foreach (var g in AppDomain.CurrentDomain.GetAssemblies()
						.Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "Xamarin.Mac"))
						.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
						.SelectMany(t => t.GetCustomAttributes<RegisterAttribute>(false).Select(r => (r.Name, t))).GroupBy(x => x.Name))
						registered[g.Key] = g.Select(x => x.t).Distinct().ToArray();
				return registered.TryGetValue(name, out var ts) ? ts.FirstOrDefault(baseType.IsAssignableFrom) : null;
			}
		}

		internal static object Create(string name, Type baseType)
		{
			var t = name == null ? baseType : Registered(name, baseType) ?? baseType;
			var c = t.GetConstructor(All, null, new[] { typeof(IntPtr) }, null);
			if (c != null && (name != null || t.GetConstructor(All, null, Type.EmptyTypes, null) == null))
				return c.Invoke(new object[] { IntPtr.Zero });
			return Activator.CreateInstance(t, true);
		}

		// What a .xib holds beyond its outlets, kept as plain text in Resources/<nib>.nib, one line each:
		// "OUTLET item TITLE [TAG]" (pop-up or combo item), "OUTLET column IDENTIFIER" (table column), "OUTLET title TEXT",
		// "OUTLET action SELECTOR" (the control or button cell sends that action to the nib's owner),
		// "OUTLET radio OTHER" (the two button cells form one radio group).
		static void ApplyData(string name, NSObject owner, NSObject top)
		{
			string file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".nib");
			if (!System.IO.File.Exists(file))
				return;
			object Value(string outlet)
			{
				var p = Outlets(owner.GetType()).Concat(Outlets(top.GetType())).FirstOrDefault(o => o.Name == outlet);
				return p?.GetValue(p.DeclaringType.IsInstanceOfType(owner) ? owner : top);
			}
			foreach (var line in System.IO.File.ReadAllLines(file)) {
				var f = line.Split(new[] { ' ' }, 3);
				if (f.Length < 3 || line.StartsWith("#"))
					continue;
				object v = Value(f[0]);
				if (f[1] == "item" && v is NSPopUpButton pop) {
					int sp = f[2].LastIndexOf(' ');
					pop.Items.Add(sp > 0 && int.TryParse(f[2].Substring(sp + 1), out int tag) ? (f[2].Substring(0, sp), tag) : (f[2], 0));
					if (pop.IndexOfSelectedItem < 0)
						pop.SelectItem(0);
				} else if (f[1] == "item" && v is NSComboBox combo)
					combo.Add(new NSString(f[2]));
				else if (f[1] == "column" && v is NSTableView table)
					table.AddColumn(new NSTableColumn(f[2]));
				else if (f[1] == "action" && (v is NSControl || v is NSButtonCell)) {
					var m = owner.GetType().GetMethods(All).FirstOrDefault(x => x.GetCustomAttributes<ActionAttribute>().Any(a => a.Selector == f[2]));
					EventHandler send = (o, e) => m?.Invoke(owner, new object[] { o });
					if (v is NSButtonCell cell)
						cell.Activated += send;
					else
						((NSControl)v).Activated += send;
				} else if (f[1] == "radio" && v is NSButtonCell first && Value(f[2]) is NSButtonCell second)
					first.radioGroup = second.radioGroup = new[] { first, second };
				else if (f[1] == "title" && v is NSButton button)
					button.Title = f[2];
				else if (f[1] == "title" && v is NSControl control)
					control.StringValue = f[2];
			}
		}

		internal static IEnumerable<PropertyInfo> Outlets(Type t)
		{
			for (; t != null && t != typeof(NSObject); t = t.BaseType)
				foreach (var p in t.GetProperties(All | BindingFlags.DeclaredOnly))
					if (p.IsDefined(typeof(OutletAttribute)) && p.CanWrite)
						yield return p;
		}

		// Fills the outlets of the owner (and of the top object), then sends AwakeFromNib as loading a nib does.
		internal static void Connect(NSObject owner, NSView root, NSObject top, string name)
		{
			var created = new List<NSObject> { top };
			foreach (var o in new[] { top, owner })
				foreach (var p in Outlets(o.GetType())) {
					if (p.GetValue(o) != null)
						continue;
					var v = (NSObject)Create(null, p.PropertyType);
					if (v is NSView view) {
						view.outletName = p.Name;
						root.AddSubview(view);
					}
					p.SetValue(o, v);
					created.Add(v);
				}
			ApplyData(name, owner, top);
			foreach (var o in created)
				o.AwakeFromNib();
			owner.AwakeFromNib();
		}
	}
}
