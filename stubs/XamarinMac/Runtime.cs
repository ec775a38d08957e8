// Stand-in for the Cocoa run loop: a headless main loop on the main thread, fed by lines on standard input
// (the commands a user would perform) and printing what a user would see.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Foundation;

namespace AppKit
{
	static class MainLoop
	{
		static readonly object gate = new object();
		static readonly Queue<Action> posts = new Queue<Action>();
		static readonly Queue<string> lines = new Queue<string>();
		static Thread mainThread, reader;
		static bool eof;
		static int operations;
		static DateTime lastActivity = DateTime.UtcNow;
		internal static readonly List<NSWindow> Windows = new List<NSWindow>();
		internal static readonly List<WeakReference<NSViewController>> ViewControllers = new List<WeakReference<NSViewController>>();
		static NSWindow key;
		static readonly List<NSWindow> front = new List<NSWindow>(); // the visible windows, the one most recently in front last

		sealed class Context : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));
			public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
			public override void OperationStarted() => Interlocked.Increment(ref operations);
			public override void OperationCompleted() => Interlocked.Decrement(ref operations);
			public override SynchronizationContext CreateCopy() => this;
		}

		internal static void Init()
		{
			if (mainThread != null)
				return;
			mainThread = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext(new Context());
		}

		internal static void Print(string text)
		{
			lock (Console.Out)
				Console.Out.WriteLine(text);
			Console.Out.Flush();
		}

		internal static void Exit()
		{
			Console.Out.Flush();
			Environment.Exit(0);
		}

		internal static void Post(Action a)
		{
			lock (gate) {
				posts.Enqueue(a);
				lastActivity = DateTime.UtcNow;
				Monitor.PulseAll(gate);
			}
		}

		// Runs on the main thread and returns when done, as InvokeOnMainThread does.
		internal static void Invoke(Action a)
		{
			// Before Init, or on the main thread, the action runs at once on the calling thread;
			// Xamarin.Mac would dispatch it to the main thread when it is called from another
			// thread.
			if (mainThread == null || Thread.CurrentThread == mainThread) {
				a();
				return;
			}
			using (var done = new ManualResetEventSlim()) {
				Post(() => { try { a(); } finally { done.Set(); } });
				done.Wait();
			}
		}

		// Runs the queued main-thread work; true if there was any.
		internal static bool Drain()
		{
			bool any = false;
			while (true) {
				Action a;
				lock (gate) {
					if (posts.Count == 0)
						return any;
					a = posts.Dequeue();
				}
				any = true;
				try {
					// An exception from queued work is written to standard error and the loop goes
					// on, whereas an unhandled exception on Cocoa's main thread ends the app.
					a();
				} catch (Exception e) {
					Console.Error.WriteLine("[main thread] unhandled " + e);
				}
			}
		}

		// The next input line, serving main-thread work while waiting; end of input terminates.
		internal static string NextLine()
		{
			lock (gate)
				if (reader == null) {
					reader = new Thread(Read) { IsBackground = true, Name = "stdin" };
					reader.Start();
				}
			while (true) {
				Drain();
				lock (gate) {
					if (posts.Count > 0)
						continue;
					if (lines.Count > 0) {
						var l = lines.Dequeue();
						Print("> " + l);
						return l;
					}
					// End of input ends the process with exit code 0, whereas a Cocoa app keeps
					// running until it is told to terminate.
					if (eof)
						Exit();
					Monitor.Wait(gate);
				}
			}
		}

		static void Read()
		{
			string l;
			while ((l = Console.In.ReadLine()) != null)
				lock (gate) {
					lines.Enqueue(l);
					Monitor.PulseAll(gate);
				}
			lock (gate) {
				eof = true;
				Monitor.PulseAll(gate);
			}
		}

		internal static void Run()
		{
			while (true)
				Execute(NextLine());
		}

		internal static void ShowWindow(NSWindow w)
		{
			if (!w.IsVisible) {
				w.IsVisible = true;
				Windows.Add(w);
			}
			front.Remove(w);
			front.Add(w);
			if (key != w) {
				key = w;
				Print("[window] " + Describe(w));
			}
		}

		internal static void CloseWindow(NSWindow w)
		{
			w.IsVisible = false;
			Windows.Remove(w);
			front.Remove(w);
			Print("[window closed] " + Describe(w));
			if (key == w) {
				key = front.LastOrDefault();
				if (key != null)
					Print("[key window] " + Describe(key));
			}
		}

		static string Describe(NSWindow w) => (w.Title.Length > 0 ? "\"" + w.Title + "\" " : "") + "(" + (w.WindowController ?? (NSObject)w).GetType().Name + ")";

		internal static void LabelChanged(NSControl c)
		{
			var w = c.Window;
			if (w != null && w.IsVisible && !typing)
				Print("[label] " + c.outletName + ": " + c.StringValue);
		}

		static bool typing;

		static IEnumerable<NSViewController> Views()
		{
			lock (ViewControllers)
				return ViewControllers.Select(r => r.TryGetTarget(out var v) ? v : null)
					.Where(v => v != null && v.IsViewLoaded && key != null && v.View.Window == key).ToList();
		}

		internal static void Execute(string line)
		{
			var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return;
			string arg = parts.Length > 1 ? parts[1] : null, rest = parts.Length > 2 ? parts[2] : "";
			try {
				switch (parts[0]) {
				case "windows":
					for (int i = 0; i < Windows.Count; i++)
						Print((i + 1) + (Windows[i] == key ? "* " : "  ") + Describe(Windows[i]));
					break;
				case "focus":
					ShowWindow(Windows[int.Parse(arg) - 1]);
					break;
				case "close":
					key?.PerformClose();
					break;
				case "views":
					int n = 0;
					foreach (var v in Views())
						Print(++n + "  " + v.GetType().Name + (Hidden(v.View) ? " (hidden)" : ""));
					break;
				case "show":
					var t = arg == null ? Controller() : Views().ElementAt(int.Parse(arg) - 1);
					foreach (var p in Nib.Outlets(t.GetType()))
						Print("  " + p.Name + " " + State(p.GetValue(t)));
					break;
				case "type":
					var f = (NSControl)Outlet(arg, out _);
					typing = true;
					try {
						f.StringValue = line.Trim().Split(new[] { ' ' }, 3).ElementAtOrDefault(2) ?? "";
					} finally {
						typing = false;
					}
					(f as NSTextField)?.DidEndEditing(new NSNotification(f));
					break;
				case "click":
					var o = Outlet(arg, out _);
					o.GetType().GetMethod("PerformClick").Invoke(o, new object[] { o });
					break;
				case "select":
					var s = Outlet(arg, out _);
					nint index = int.Parse(rest);
					if (s is NSComboBox cb) {
						cb.SelectItem(index);
						cb.PerformClick(cb);
					} else if (s is NSPopUpButton pb) {
						pb.SelectItem(index);
						pb.PerformClick(pb);
					} else
						((NSTableView)s).SelectRow(index, false);
					break;
				case "action":
					SendAction(arg);
					break;
				case "menu":
					var title = line.Trim().Substring(4).Trim();
					var item = NSStatusBar.SystemStatusBar.Items.Where(i => i.Menu != null).SelectMany(i => i.Menu.Items)
						.FirstOrDefault(i => string.Equals(i.Title, title, StringComparison.OrdinalIgnoreCase));
					if (item == null)
						Print("no menu item \"" + title + "\"");
					else
						item.Activate();
					break;
				case "wait":
					Wait(arg == null ? 30 : double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "quit":
					Exit();
					break;
				default:
					Print("commands: windows, focus N, close, views, show [N], type [N.]OUTLET TEXT, click [N.]OUTLET, select [N.]OUTLET INDEX, action [N.]SELECTOR, menu TITLE, wait [SECONDS], quit");
					break;
				}
			} catch (Exception e) {
				if (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				Print("[error] " + line.Trim() + ": " + e.Message);
			}
		}

		static bool Hidden(NSView v)
		{
			for (; v != null; v = v.Superview)
				if (v.Hidden)
					return true;
			return false;
		}

		static NSObject Controller() => (NSObject)key?.WindowController ?? key ?? throw new InvalidOperationException("no window");

		// "N.NAME" names something of view N, "NAME" something of the key window's controller.
		static NSObject Target(string spec, out string name)
		{
			int dot = spec.IndexOf('.');
			name = dot > 0 && int.TryParse(spec.Substring(0, dot), out _) ? spec.Substring(dot + 1) : spec;
			return name == spec ? Controller() : Views().ElementAt(int.Parse(spec.Substring(0, dot)) - 1);
		}

		static NSObject Outlet(string spec, out NSObject owner)
		{
			owner = Target(spec, out var name);
			var p = Nib.Outlets(owner.GetType()).FirstOrDefault(x => x.Name == name) ?? throw new ArgumentException("no outlet " + name);
			return (NSObject)p.GetValue(owner) ?? throw new ArgumentException(name + " is null");
		}

		static void SendAction(string spec)
		{
			var owner = Target(spec, out var sel);
			var bare = sel.TrimEnd(':');
			MethodInfo m = null;
			for (var t = owner.GetType(); m == null && t != null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).FirstOrDefault(x =>
					x.GetCustomAttributes<ActionAttribute>().Select(a => a.Selector).Concat(x.GetCustomAttributes<ExportAttribute>().Select(a => a.Selector))
						.Any(s => s.TrimEnd(':') == bare));
			if (m == null)
				throw new ArgumentException("no action " + sel + " on " + owner.GetType().Name);
			var args = m.GetParameters().Select(pi => {
				var o = Nib.Outlets(owner.GetType()).FirstOrDefault(x => x.Name == bare)?.GetValue(owner);
				// Each parameter gets the outlet named like the selector if its type fits, else a
				// new NSButton if that fits, else null; Cocoa passes the control that sent the
				// action.
				return pi.ParameterType.IsInstanceOfType(o) ? o : pi.ParameterType.IsAssignableFrom(typeof(NSButton)) ? new NSButton() : null;
			}).ToArray();
			m.Invoke(owner, args);
		}

		static string State(object o)
		{
			if (o == null)
				return "(none)";
			var s = o.GetType().Name;
			switch (o) {
			case NSComboBox c:
				var items = Enumerable.Range(0, (int)c.Count).Select(i => c.GetItemObject(i)?.ToString());
				s += " \"" + c.StringValue + "\" selected=" + c.SelectedIndex + " items=[" + string.Join(", ", items) + "]";
				break;
			case NSPopUpButton pb:
				s += " selected=" + pb.IndexOfSelectedItem + " \"" + pb.TitleOfSelectedItem + "\" items=[" + string.Join(", ", pb.Items.Select(i => i.Title)) + "]";
				break;
			case NSButton b:
				s += " \"" + b.Title + "\" " + b.State.ToString().ToLower();
				break;
			case NSTableView tv:
				var cols = tv.TableColumns();
				s += " rows=" + tv.RowCount + " selected=" + tv.SelectedRow;
				for (int r = 0; cols.Length > 0 && r < tv.RowCount; r++)
					s += "\n      " + r + ": " + string.Join(" | ", cols.Select(col => tv.ObjectValue(col, r)?.ToString()));
				break;
			case NSLevelIndicator li:
				s += " " + li.IntValue;
				break;
			case NSControl c:
				if (!(c is NSImageView))
					s += " \"" + c.StringValue + "\"";
				break;
			case WebKit.WebView wv:
				s += " " + wv.MainFrameUrl;
				break;
			case NSProgressIndicator pi:
				s += " " + pi.DoubleValue;
				break;
			case NSCell cell:
				s += " " + cell.State.ToString().ToLower() + (cell.Enabled ? "" : " disabled");
				break;
			}
			if (o is NSImageView iv && iv.Image != null)
				s += " image=" + iv.Image;
			if (o is NSControl ctl && !ctl.Enabled)
				s += " disabled";
			if (o is NSView v && v.Hidden)
				s += " hidden";
			return s;
		}

		// Lets main-thread work and tracked workers go on until nothing happened for a while, at most the given time.
		static void Wait(double seconds)
		{
			var end = DateTime.UtcNow.AddSeconds(seconds);
			lock (gate)
				lastActivity = DateTime.UtcNow;
			ThreadPool.GetMaxThreads(out int max, out _);
			while (DateTime.UtcNow < end) {
				Drain();
				ThreadPool.GetAvailableThreads(out int free, out _);
				lock (gate) {
					if (posts.Count == 0 && operations == 0 && max - free == 0 && (DateTime.UtcNow - lastActivity).TotalMilliseconds > 300)
						return;
					if (posts.Count == 0)
						Monitor.Wait(gate, 50);
				}
			}
			Print("[wait] still busy after " + seconds + "s");
		}
	}
}
