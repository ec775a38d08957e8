/*
 * Feeds an NSTableView from the log table held by a PbmLogViewController. The row count comes from
 * that table's Rows, and each cell's text is chosen by the column's identifier. Nine identifiers
 * map in order to columns 0 through 8 of the row, and the value is returned as an NSString.
 */
using System;
using AppKit;
using Foundation;

namespace DravoTia
{
    [Register("PbmTableViewDataSource")]
    public class PbmTableViewDataSource: NSTableViewDataSource
    {
        /// <summary>
        /// Read on every row-count and cell request, so it must be set through the controller
        /// constructor; the parameterless constructor leaves it null.
        /// </summary>
        readonly PbmLogViewController _contrller;
        public PbmTableViewDataSource()
        {
        }

        public PbmTableViewDataSource(PbmLogViewController contrller)
        {
            _contrller = contrller;
        }
        [Export("numberOfRowsInTableView:")]
        public int NumberOfRowsInTableView(NSTableView table)
        {
            Console.WriteLine("numberOfRowsInTableView:");
            // Returns the live row count, so rows added to the log appear once the table view
            // reloads.
            return _contrller.tablelog.Rows.Count;
        }

        [Export("tableView:objectValueForTableColumn:row:")]
        public NSObject ObjectValueForTableColumn(NSTableView table,
            NSTableColumn col, int row)
        {
            Console.WriteLine("tableView:objectValueForTableColumn:row:");
            // For example, a column identified as FullPathCell at row 3 returns the text of column
            // 2 in log row 3.
            if (col.Identifier == "UploadIDCell")
            {
                return new NSString(_contrller.tablelog.Rows[row][0].ToString()); //  no IBOutlet associated
            }
            if (col.Identifier == "UploadedToCell")
            {
                return new NSString(_contrller.tablelog.Rows[row][1].ToString()); //  no IBOutlet associated
            }
            if (col.Identifier == "FullPathCell")
            {
                return new NSString(_contrller.tablelog.Rows[row][2].ToString()); //  no IBOutlet associated
            }
            if (col.Identifier == "UploadInFolderCell")
            {
                return new NSString(_contrller.tablelog.Rows[row][3].ToString()); //  no IBOutlet associated
            }
            if (col.Identifier == "SizeofFileCell")
            {
                return new NSString(_contrller.tablelog.Rows[row][4].ToString()); //  no IBOutlet associated
            }
            if (col.Identifier == "ResponseCell")
            {
                return new NSString(_contrller.tablelog.Rows[row][5].ToString()); //  no IBOutlet associated
            }
            if (col.Identifier == "UploadDurationCell")
            {
                return new NSString(_contrller.tablelog.Rows[row][6].ToString()); //  no IBOutlet associated
            }
            if (col.Identifier == "UploadStatusCell")
            {
                return new NSString(_contrller.tablelog.Rows[row][7].ToString()); //  no IBOutlet associated
            }
            if (col.Identifier == "UploadTimeCell")
            {
                return new NSString(_contrller.tablelog.Rows[row][8].ToString()); //  no IBOutlet associated
            }

            // Any other identifier yields null, which leaves that cell empty.
            return null;
        }

    }
}
