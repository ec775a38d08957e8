using Foundation;

namespace DravoTia
{
	[Register("PbmScheduleBackupWindowController")]
	partial class PbmScheduleBackupWindowController
	{
		[Outlet]
		AppKit.NSButton chkbxEnableSchedule { get; set; }

		[Outlet]
		AppKit.NSButton chkbxEnableTimeSchedule { get; set; }

		[Outlet]
		AppKit.NSButton chkbxFri { get; set; }

		[Outlet]
		AppKit.NSButton chkbxMon { get; set; }

		[Outlet]
		AppKit.NSButton chkbxSat { get; set; }

		[Outlet]
		AppKit.NSButton chkbxSun { get; set; }

		[Outlet]
		AppKit.NSButton chkbxThurs { get; set; }

		[Outlet]
		AppKit.NSButton chkbxTue { get; set; }

		[Outlet]
		AppKit.NSButton chkbxWed { get; set; }

		[Outlet]
		AppKit.NSDatePicker datetimepicker { get; set; }

		[Outlet]
		AppKit.NSDatePicker datetimepicker1 { get; set; }

		[Outlet]
		AppKit.NSDatePicker dtpEnd { get; set; }

		[Outlet]
		AppKit.NSDatePicker dtpStart { get; set; }

		[Outlet]
		AppKit.NSButtonCell rbExclude { get; set; }

		[Outlet]
		AppKit.NSButtonCell rbInclude { get; set; }

		[Action("btnSave_Click:")]
		partial void btnSave_Click(Foundation.NSObject sender);

		[Action("chkbxEnableSchedule_CheckedChanged:")]
		partial void chkbxEnableSchedule_CheckedChanged(Foundation.NSObject sender);

		[Action("chkbxEnableTimeSchedule_CheckedChanged:")]
		partial void chkbxEnableTimeSchedule_CheckedChanged(Foundation.NSObject sender);

		[Action("chkbxFri_CheckedChanged:")]
		partial void chkbxFri_CheckedChanged(Foundation.NSObject sender);

		[Action("chkbxMon_CheckedChanged:")]
		partial void chkbxMon_CheckedChanged(Foundation.NSObject sender);

		[Action("chkbxSat_CheckedChanged:")]
		partial void chkbxSat_CheckedChanged(Foundation.NSObject sender);

		[Action("chkbxSun_CheckedChanged:")]
		partial void chkbxSun_CheckedChanged(Foundation.NSObject sender);

		[Action("chkbxThurs_CheckedChanged:")]
		partial void chkbxThurs_CheckedChanged(Foundation.NSObject sender);

		[Action("chkbxTue_CheckedChanged:")]
		partial void chkbxTue_CheckedChanged(Foundation.NSObject sender);

		[Action("chkbxWed_CheckedChanged:")]
		partial void chkbxWed_CheckedChanged(Foundation.NSObject sender);

		[Action("rbExclude_CheckedChanged:")]
		partial void rbExclude_CheckedChanged(Foundation.NSObject sender);

		[Action("rbInclude_CheckedChanged:")]
		partial void rbInclude_CheckedChanged(Foundation.NSObject sender);

		void ReleaseDesignerOutlets()
		{
			if (chkbxEnableSchedule != null)
			{
				chkbxEnableSchedule.Dispose();
				chkbxEnableSchedule = null;
			}

			if (chkbxEnableTimeSchedule != null)
			{
				chkbxEnableTimeSchedule.Dispose();
				chkbxEnableTimeSchedule = null;
			}

			if (chkbxFri != null)
			{
				chkbxFri.Dispose();
				chkbxFri = null;
			}

			if (chkbxMon != null)
			{
				chkbxMon.Dispose();
				chkbxMon = null;
			}

			if (chkbxSat != null)
			{
				chkbxSat.Dispose();
				chkbxSat = null;
			}

			if (chkbxSun != null)
			{
				chkbxSun.Dispose();
				chkbxSun = null;
			}

			if (chkbxThurs != null)
			{
				chkbxThurs.Dispose();
				chkbxThurs = null;
			}

			if (chkbxTue != null)
			{
				chkbxTue.Dispose();
				chkbxTue = null;
			}

			if (chkbxWed != null)
			{
				chkbxWed.Dispose();
				chkbxWed = null;
			}

			if (datetimepicker != null)
			{
				datetimepicker.Dispose();
				datetimepicker = null;
			}

			if (datetimepicker1 != null)
			{
				datetimepicker1.Dispose();
				datetimepicker1 = null;
			}

			if (dtpEnd != null)
			{
				dtpEnd.Dispose();
				dtpEnd = null;
			}

			if (dtpStart != null)
			{
				dtpStart.Dispose();
				dtpStart = null;
			}

			if (rbExclude != null)
			{
				rbExclude.Dispose();
				rbExclude = null;
			}

			if (rbInclude != null)
			{
				rbInclude.Dispose();
				rbInclude = null;
			}
		}
	}
}
