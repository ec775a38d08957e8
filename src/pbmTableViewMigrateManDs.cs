/*
 * Feeds an NSTableView from the shared staticGlobalConst1.liMigrateMan list: one row per entry,
 * with album name and count chosen by column identifier.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using Newtonsoft.Json.Linq;

namespace DravoTia
{
    [Register("pbmTableViewMigrateManDs")]
    public class pbmTableViewMigrateManDs : NSTableViewDataSource
    {
        private readonly MigrateManFrmController contrller;

        public pbmTableViewMigrateManDs()
        {
        }

        public pbmTableViewMigrateManDs(MigrateManFrmController contrller)
        {
            this.contrller = contrller;
        }

        /// <summary>
        /// Read each time the table reloads, so changes to the shared list appear only after a
        /// reload.
        /// </summary>
        [Export("numberOfRowsInTableView:")]
        public int NumberOfRowsInTableView(NSTableView table)
        {
            Console.WriteLine("numberOfRowsInTableView:");
            return staticGlobalConst1.liMigrateMan.Count;
        }

        /// <summary>
        /// Columns named "name" and "count" map to albumName and albumCount as strings; any other
        /// column identifier gets null.
        /// </summary>
        [Export("tableView:objectValueForTableColumn:row:")]
        public NSObject ObjectValueForTableColumn(NSTableView table, NSTableColumn col, int row)
        {
            if (col.Identifier == "name")
            {
                return new NSString(staticGlobalConst1.liMigrateMan.ElementAt(row).albumName);
            }
            else if (col.Identifier == "count")
            {
                return new NSString(staticGlobalConst1.liMigrateMan.ElementAt(row).albumCount.ToString());
            }
            return null;
        }
    }
}
