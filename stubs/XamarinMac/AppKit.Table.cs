// Stand-in for Xamarin.Mac (AppKit): table view asking its data source through the exported selectors, as Cocoa does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Foundation;

namespace AppKit
{
	public class NSTableColumn : NSObject
	{
		public NSTableColumn() { }
		public NSTableColumn(string identifier) { Identifier = identifier; }
		public string Identifier { get; set; }
	}

	public class NSTableViewDataSource : NSObject { }

	public class NSTableView : NSControl
	{
		readonly List<NSTableColumn> columns = new List<NSTableColumn>();
		public NSTableViewDataSource DataSource { get; set; }
		public nint SelectedRow { get; private set; } = -1;
		public NSTableColumn[] TableColumns() => columns.ToArray();
		public void AddColumn(NSTableColumn column) => columns.Add(column);
		/// <summary>
		/// Asks the data source on every read, whereas AppKit caches the count until the table is
		/// reloaded; with no data source it is 0.
		/// </summary>
		public nint RowCount => DataSource == null ? 0 : Convert.ToInt32(Send("numberOfRowsInTableView:", this) ?? 0);
		public NSObject ObjectValue(NSTableColumn column, nint row) => Send("tableView:objectValueForTableColumn:row:", this, column, (int)row) as NSObject;
		public void SelectRow(nint row, bool byExtendingSelection) => SelectedRow = row >= 0 && row < RowCount ? row : -1;
		object Send(string selector, params object[] args)
		{
			var m = DataSource?.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.FirstOrDefault(x => x.GetCustomAttributes<ExportAttribute>(true).Any(e => e.Selector == selector));
			return m?.Invoke(DataSource, args);
		}
	}
}
