/*
 * Edits and stores a per-user weekly backup schedule in a SQLite table. AwakeFromNib sets up the
 * window and calls loadValues. loadValues reads the row for the signed-in login email into the day
 * flags, the include/exclude choice, start and end times and the two enable switches, and mirrors
 * them onto the controls. Checkbox and radio actions then update those fields. btnSave_Click, open
 * only to ELITE subscribers, checks the times and replaces the user's row by deleting and then
 * inserting. Only hour and minute pass between the pickers and DateTime values.
 */
using System;

using Foundation;
using AppKit;

namespace DravoTia
{
	public partial class PbmScheduleBackupWindowController : NSWindowController
	{

		#region declarations

		/// <summary>
		/// Each day action flips its flag rather than reading its checkbox, so flag and checkbox
		/// agree only while they start equal; loadValues sets both from the stored row.
		/// </summary>
		private bool monBackup;
		private bool tueBackup;
		private bool wedBackup;
		private bool thursBackup;
		private bool friBackup;
		private bool satBackup;
		private bool sunBackup;
		/// <summary>
		/// True means include the time window, false exclude it; set by rbInclude and rbExclude and
		/// written as 1 or 0.
		/// </summary>
		private bool includeExcludeTime;
		private bool scheduleEnabled;
		private bool ScheduleEnabledTime;
		/// <summary>
		/// Assigned only by the constructor taking a MainWindowController; it stays null when the
		/// controller is created from a handle or coder.
		/// </summary>
		private MainWindowController pbmMain;

		/// <summary>
		/// Both default to the moment the controller is created and fill the pickers when the user
		/// has no saved row.
		/// </summary>
		private DateTime startTime = DateTime.Now;
		private DateTime endTime = DateTime.Now;

		/// <summary>
		/// Starts true and is cleared by Close, so callers can tell whether the window has been
		/// closed.
		/// </summary>
		private bool running = true;
		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public PbmScheduleBackupWindowController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public PbmScheduleBackupWindowController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		
		// Call to load from the XIB/NIB file
		public PbmScheduleBackupWindowController (MainWindowController pbmMainL) : base ("PbmScheduleBackupWindow")
		{
			Initialize();
			pbmMain = pbmMainL;
		}
		
		// Shared initialization code
		void Initialize()
		{
		}
		#endregion

		//strongly typed window accessor
		public new PbmScheduleBackupWindow Window{
			get {
				return (PbmScheduleBackupWindow)base.Window;
			}
		}

		public bool Running
		{
			get { return running; }
			private set { running = value; }
		}

		/// <summary>
		/// WindowShouldClose also routes here, so closing from the title bar clears Running too.
		/// </summary>
		public override void Close()
		{
			base.Close();
			this.Window.Close();
			this.Running = false;
		}

		#region Events

		partial void btnSave_Click(NSObject sender)
		{
			try
			{
				// get user membership type
				bool showpopup = false;
				// Non-ELITE users never reach validation or saving; they see an upgrade prompt and
				// the method returns whichever button they pick.
				if (staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.ELITE)
				{
					// show popup 
					var result = new NSAlert();
					result.AddButton("Yes");
					result.AddButton("No");
					result.MessageText = "This is Elite Plan feature. Would you like to Upgrade?";
					// RunModal returns 1000 for the first added button and 1001 for the second, so
					// subtracting 1000 gives 0 for Yes and 1 for No.
					nint response = result.RunModal() - 1000;
					if (response == 0)
					{
						Console.WriteLine("YES");
						showpopup = true;
					}
					else if (response == 1)
					{
						Console.WriteLine("No");
						showpopup = false;
					}

					if (showpopup)
					{
						System.Diagnostics.Process.Start("https://www.dravotia.com/loginuser/" + staticGlobalConst1.pbmUserObj.pbmAffiliateCode);
					}
					return;
				}

				// Both values carry today's date, so only time of day is compared; start 22:00
				// with end 06:00 is rejected, as is an end equal to the start.
				if (getDatePickerValue(dtpEnd) <= getDatePickerValue(dtpStart))
				{
					var result = NSAlert.WithMessage("Second date should be greater than first date", "OK", "", "", String.Empty).RunModal();
					return;
				}

				// Single quotes are doubled so the email can sit inside a SQL string literal; a
				// null email becomes empty.
				string loginEmail = (staticGlobalConst1.pbmUserObj.pbmLoginEmail ?? "").Replace("'", "''");

				// Deleting first leaves at most one row per login email after the insert; if the
				// insert then fails, the user has no saved schedule and the catch only logs.
				pbmSqliteHelper.insertDeleteUpdateQuery("delete from lBackupSchedule where loginEmail = '" + loginEmail + "'");

				// Times are stored as yyyy-MM-dd HH:mm:ss text, which loadValues parses with
				// Convert.ToDateTime.
				string StartTime = getDatePickerValue(dtpStart).ToString("yyyy-MM-dd HH:mm:ss");
				string EndTime = getDatePickerValue(dtpEnd).ToString("yyyy-MM-dd HH:mm:ss");

				pbmSqliteHelper.insertDeleteUpdateQuery(@"Insert into lBackupSchedule (loginEmail,monBackup,tueBackup,wedBackup,thursBackup,friBackup,satBackup,
                sunBackup,includeExcludeTime,startTime,endTime,scheduleEnabled,ScheduleEnabledTime) values('" + loginEmail + "','" +
					  Convert.ToInt32(monBackup) + "','" +
					  Convert.ToInt32(tueBackup) + "','" +
					  Convert.ToInt32(wedBackup) + "','" +
					  Convert.ToInt32(thursBackup) + "','" +
					  Convert.ToInt32(friBackup) + "','" +
					  Convert.ToInt32(satBackup) + "','" +
					  Convert.ToInt32(sunBackup) + "','" +
					  Convert.ToInt32(includeExcludeTime) + "','" +
					  StartTime + "','" +
					  EndTime + "','" +
					  Convert.ToInt32(scheduleEnabled) + "','" +
					  Convert.ToInt32(ScheduleEnabledTime) + "')");

				var result1 = NSAlert.WithMessage("Schedule settings saved.", "OK", "", "", String.Empty).RunModal();
			}
			catch (Exception ex1)
			{
				utilityFn.errorLogging(ex1);
			}
		}

		partial void chkbxEnableSchedule_CheckedChanged(NSObject sender)
		{
			// Any state other than On, including a mixed state, is treated as off and set to Off.
			if (chkbxEnableSchedule.State == NSCellStateValue.On)
			{
				scheduleEnabled = true;
				chkbxEnableSchedule.Title = "Schedule is enabled. Click to Disable.";
			}
			else
			{
				scheduleEnabled = false;
				chkbxEnableSchedule.Title ="Schedule is not enabled. Click to Enable.";
                chkbxEnableSchedule.State = NSCellStateValue.Off;
			}
		}
		
		/// <summary>
		/// Same pattern as the schedule switch, for the time-window flag.
		/// </summary>
		partial void chkbxEnableTimeSchedule_CheckedChanged(NSObject sender)
		{
			if (chkbxEnableTimeSchedule.State == NSCellStateValue.On)
			{
				ScheduleEnabledTime = true;
				chkbxEnableTimeSchedule.Title = "Time schedule is enabled. Click to disable";
			}
			else
			{
				ScheduleEnabledTime = false;
				chkbxEnableTimeSchedule.Title = "Time schedule is not enabled. Click to enable";
				chkbxEnableTimeSchedule.State = NSCellStateValue.Off;
			}
		}

		partial void chkbxFri_CheckedChanged(NSObject sender)
		{
			friBackup = !friBackup;
		}

		partial void chkbxMon_CheckedChanged(NSObject sender)
		{
			monBackup = !monBackup;
		}

		partial void chkbxSat_CheckedChanged(NSObject sender)
		{
			satBackup = !satBackup;
		}

		partial void chkbxSun_CheckedChanged(NSObject sender)
		{
			sunBackup = !sunBackup;
		}

		partial void chkbxThurs_CheckedChanged(NSObject sender)
		{
			thursBackup = !thursBackup;
		}

		partial void chkbxTue_CheckedChanged(NSObject sender)
		{
			tueBackup = !tueBackup;
		}

		partial void chkbxWed_CheckedChanged(NSObject sender)
		{
			wedBackup = !wedBackup;
		}


		/// <summary>
		/// Each radio cell sets includeExcludeTime from its own state, so whichever action fires
		/// last decides the value.
		/// </summary>
		partial void rbExclude_CheckedChanged(NSObject sender)
		{
			if (rbExclude.State == NSCellStateValue.On)
			{
				includeExcludeTime = false;
			}
			else
			{
				includeExcludeTime = true;
			}
		}

		partial void rbInclude_CheckedChanged(NSObject sender)
		{
			if (rbInclude.State == NSCellStateValue.On)
			{
				includeExcludeTime = true;
			}
			else
			{
				includeExcludeTime = false;
			}
		}

		#endregion

        #region Methods

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// Setup our window
			this.Window.WindowShouldClose += (sender) => 
			{
				Close();
				return true;
			};

			ShouldCascadeWindows = false;

			// Limits datetimepicker to hour and minute; dtpStart and dtpEnd are left as configured
			// in the nib.
			datetimepicker.DatePickerElements = NSDatePickerElementFlags.HourMinute;

			// Called here because the outlets it writes to are connected by the time AwakeFromNib
			// runs.
			loadValues();
		}

		/// <summary>
		/// Reads hour and minute from the picker in the current calendar and places them on today's
		/// date with zero seconds; a picker showing 9:30 PM on any day yields today at 21:30:00.
		/// </summary>
		public DateTime getDatePickerValue(NSDatePicker dp)
		{
			// The formatter parses and formats date and times.
			NSDateFormatter dateFormatter = new NSDateFormatter();

			// Set a template for the formatter. Again the formatter uses this to determine the format of the output
			dateFormatter.DateFormat = "h:mm a";

			// Get information about the date from the calendar. 
			NSDateComponents components = NSCalendar.CurrentCalendar.Components(NSCalendarUnit.Hour | NSCalendarUnit.Minute, dp.DateValue);

			// Pull out the actual hour and minute from the components
			nint currentHour = components.Hour;
			nint currentMinute = components.Minute;
			Console.WriteLine(currentHour + "----" + currentMinute);

			// The nint hour and minute lie in 0–23 and 0–59, so narrowing them to int loses
			// nothing.
			DateTime dt = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,
				Convert.ToInt32(currentHour),Convert.ToInt32(currentMinute),0);

			return dt;
		}

		/// <summary>
		/// Only dt's hour and minute are copied into the components, so the picker receives a time
		/// of day and dt's date part is dropped.
		/// </summary>
		public void setDatePickerValue(DateTime dt, NSDatePicker dp)
		{
			NSDate date = new NSDate();

			NSDateFormatter dateFormatter = new NSDateFormatter();
			dateFormatter.DateFormat = "h:mm a";
			// In order to manipulate the date components we must use NSCalendar class
			NSCalendar calendar = NSCalendar.CurrentCalendar;

			/* Figure out any all information about the date passed to us by filling up the 
			 * NSDateComponents discreet parts. Day, hour, second, etc */
			NSDateComponents dateComponents = calendar.Components(NSCalendarUnit.Hour | NSCalendarUnit.Minute, date);

			// Set them to the requested values
			dateComponents.Hour = dt.Hour;
			dateComponents.Minute = dt.Minute;

			// Create a new NSDate object based off our modified NSDateComponents instance
			NSDate modifiedDate = calendar.DateFromComponents(dateComponents);
			dp.DateValue = modifiedDate;
		}

		private void loadValues()
		{
			try
			{
				// Quotes in the email are doubled as in btnSave_Click; only the first matching row
				// is used below.
				System.Data.DataSet LdS = pbmSqliteHelper.readerQuery("Select * from lBackupSchedule where loginEmail = '" 
					+ (staticGlobalConst1.pbmUserObj.pbmLoginEmail ?? "").Replace("'", "''") + "'");

				// With no saved row, both pickers show the creation-time defaults and every flag
				// keeps its false default.
				if (LdS.Tables[0].Rows.Count == 0)
				{
					this.setDatePickerValue(startTime, dtpStart);
					this.setDatePickerValue(endTime, dtpEnd);
				}
				else
				{
					System.Data.DataRow sqliteRowLocal = LdS.Tables[0].Rows[0];

					monBackup = Convert.ToBoolean(sqliteRowLocal["monBackup"].ToString());
					chkbxMon.State = utilityFn.convertBoolToNscellState(monBackup);

					tueBackup = Convert.ToBoolean(sqliteRowLocal["tueBackup"].ToString());
					chkbxTue.State = utilityFn.convertBoolToNscellState(tueBackup);

					wedBackup = Convert.ToBoolean(sqliteRowLocal["wedBackup"].ToString());
					chkbxWed.State = utilityFn.convertBoolToNscellState(wedBackup);

					thursBackup = Convert.ToBoolean(sqliteRowLocal["thursBackup"].ToString());
					chkbxThurs.State = utilityFn.convertBoolToNscellState(thursBackup);

					friBackup = Convert.ToBoolean(sqliteRowLocal["friBackup"].ToString());
					chkbxFri.State = utilityFn.convertBoolToNscellState(friBackup);

					satBackup = Convert.ToBoolean(sqliteRowLocal["satBackup"].ToString());
					chkbxSat.State = utilityFn.convertBoolToNscellState(satBackup);

					sunBackup = Convert.ToBoolean(sqliteRowLocal["sunBackup"].ToString());
					chkbxSun.State = utilityFn.convertBoolToNscellState(sunBackup);

					includeExcludeTime = Convert.ToBoolean(sqliteRowLocal["includeExcludeTime"].ToString());
					// Exactly one of the two radio cells is set On to match the stored choice.
					if (includeExcludeTime)
					{
						rbInclude.State = utilityFn.convertBoolToNscellState(true);
						rbExclude.State = utilityFn.convertBoolToNscellState(false);
					}
					else
					{
						rbExclude.State = utilityFn.convertBoolToNscellState(true);
						rbInclude.State = utilityFn.convertBoolToNscellState(false);
					}

					startTime = Convert.ToDateTime(sqliteRowLocal["startTime"].ToString());
					this.setDatePickerValue(startTime, dtpStart);

					endTime = Convert.ToDateTime(sqliteRowLocal["endTime"].ToString());
					this.setDatePickerValue(endTime, dtpEnd);

					scheduleEnabled = Convert.ToBoolean(sqliteRowLocal["scheduleEnabled"].ToString());
					chkbxEnableSchedule.State = utilityFn.convertBoolToNscellState(scheduleEnabled);


					ScheduleEnabledTime = Convert.ToBoolean(sqliteRowLocal["ScheduleEnabledTime"].ToString());

					chkbxEnableTimeSchedule.State = utilityFn.convertBoolToNscellState(ScheduleEnabledTime);

				}
			}
			catch (Exception ex1)
			{
				// Two global flags decide whether the error is shown in an alert, written to the
				// console, both or neither; fields loaded before the failure keep their new
				// values.
				if (staticGlobalConst1.exceptionFlag) { NSAlert.WithMessage(ex1.ToString(), "OK", "", "", String.Empty).RunModal(); }
				if (staticGlobalConst1.logInfoWarnError) { Console.WriteLine(ex1.ToString()); }
			}
		}

        #endregion
	}
}
