/*
 * Fills the photo tab from stored folder records and reports progress for photo file transfers.
 * bgwLoadPhotoTab_DoWork runs on a background worker. It rebuilds
 * staticGlobalConst1.pbmUserObj.lipathPhoto from the database, can recreate one row view per
 * folder, and switches between the empty placeholder and the list. It then resets the status lines
 * and may start bgwShowFolderTree for a path. The ten updatePValueThreadN methods share one body
 * and differ only in which pBarPhotoSingleN bar they move; all of them write the same speed label,
 * time-remaining label, photoUploadedByte text and pbmFilePhoto record, so whichever slot reported
 * last is what shows. View changes go through InvokeOnMainThread, while the folder list and the
 * throttling sleep stay on the calling thread, and most methods log failures through both
 * utilityFn calls and then return.
 */
using System;
using Foundation;
using AppKit;
using FlickrNet;
using Dropbox.Api;
using System.Diagnostics;
using System.ComponentModel;
using System.Data;
using System.Threading;
using Mono.Data.Sqlite;
using CoreGraphics;
using Google.GData.Client;

namespace DravoTia
{
	public partial class MainWindowController : NSWindowController
	{
		/// <summary>
		/// Background-worker body that reloads the photo folder list. e.Argument is read as text,
		/// either "true"/"false" alone or "flag,path". The flag decides whether row views are
		/// rebuilt, and the path, when present, is handed to bgwShowFolderTree at the end. Each row
		/// of the first table from getLpathPhotoDataset(true) becomes a pbmPath appended to the
		/// shared lipathPhoto list, and the list is refilled whether or not views are rebuilt.
		/// </summary>
		void bgwLoadPhotoTab_DoWork (object sender, DoWorkEventArgs e)
		{
			try
			{
				bool addRemovePath = false;
				string strGpath = "";
				bool blGPath = false;
				// Example: "true,Pictures" splits into two parts, giving blGPath true, strGpath
				// "Pictures" and addRemovePath true; "false" gives one part, so there is no path
				// and no rebuild. Only the text between the first and a possible second comma is
				// kept as the path.
				if (e.Argument.ToString ().Split (',').Length > 1) {
					blGPath = true;
					strGpath = e.Argument.ToString ().Split (',') [1];
					// Convert.ToBoolean accepts "True" or "False" in any letter case; other text
					// throws FormatException, which reaches the catch and ends the load before the
					// list below is cleared.
					addRemovePath = Convert.ToBoolean (e.Argument.ToString ().Split (',') [0]);
				} else {
					addRemovePath = Convert.ToBoolean (e.Argument.ToString ());
				}
				// Existing row views are removed only when rebuilding; otherwise the views on
				// screen stay as they are and only the data list is refreshed.
				InvokeOnMainThread (()=>{
					if (addRemovePath) {
						foreach (NSView nsview in this.nsflpContainer_photo.Subviews) {
							nsview.RemoveFromSuperview ();
						}
					}

				});
				// The shared list is emptied before the query runs, so a failure partway through
				// the row loop leaves it holding only the rows read up to that point.
				staticGlobalConst1.pbmUserObj.lipathPhoto.Clear ();
				DataSet dspath = utilityFn.getLpathPhotoDataset (true);
				// With no tables, the views and the empty/non-empty panels are left untouched, but
				// the status lines below are still reset.
				if (dspath.Tables.Count > 0) {
					InvokeOnMainThread (()=>{
						// docView is a field later read by the per-row growth step and by the
						// shrink step, so it is taken from the scroll view once before any row is
						// added.
						docView = photoscroll.DocumentView as NSView;
					});


					foreach (DataRow dr in dspath.Tables[0].Rows) {
						// Every column is read by name through its string form. A missing column
						// throws, and so does a flag that is not a boolean. An lPathPhotoId that
						// is not a number in the Int16 range (-32768 to 32767) throws as well, and
						// any of these ends the whole load in the catch.
						pbmPath pPath = new pbmPath (Convert.ToInt16 (dr ["lPathPhotoId"].ToString ()), dr ["fullPath"].ToString (), dr ["uploadInFolder"].ToString (), dr ["FileFolderAccount"].ToString (), dr ["pbmUserId_fullPath"].ToString (), Convert.ToBoolean (dr ["uploadSubfolders"].ToString ()), Convert.ToBoolean (dr ["autoAddSubfolder"].ToString ()), Convert.ToBoolean (dr ["uploadInFlickr"].ToString ()), Convert.ToBoolean (dr ["uploadInPicasa"].ToString ()), Convert.ToBoolean (dr ["uploadInSmugmug"].ToString ()), Convert.ToBoolean (dr ["uploadInSkydrive"].ToString ()), Convert.ToBoolean (dr ["uploadInDropbox"].ToString ()), Convert.ToBoolean (dr ["uploadInBox"].ToString ()), Convert.ToBoolean (dr ["uploadInFacebook"].ToString ()), Convert.ToBoolean (dr ["uploadInGoogleDrive"].ToString ()), Convert.ToBoolean (dr ["uploadInMyComputer"].ToString ()), dr ["defaultFolder"].ToString (), Convert.ToBoolean (dr ["photoOrVideo"].ToString ()), Convert.ToBoolean (dr ["uploadInPhotobucket"].ToString ()), Convert.ToBoolean (dr ["uploadInYoutube"].ToString ()), Convert.ToBoolean (dr ["uploadInAmazon"].ToString ()), Convert.ToBoolean (dr ["uploadInPcloud"].ToString ()));
						InvokeOnMainThread (()=>{
							if (addRemovePath) {
								// objFolder is a field overwritten for each row, so after the loop
								// it refers to the last row's controller, which the shrink step
								// uses; every controller is also kept in arlistFoldersPhoto.
								objFolder = new TempOneNSfolderUcController (pPath, this);
								arlistFoldersPhoto.Add (objFolder);
								this.nsflpContainer_photo.AddSubview (objFolder.View);

								// The document view grows by one row height only when
								// layoutPhoto() returns zero or less; for example a 600-high view
								// with a 40-high row becomes 640. A positive result leaves the
								// size unchanged here.
								if (layoutPhoto () <= 0) {
									this.docView.SetFrameSize (new CGSize (this.docView.Frame.Size.Width, this.docView.Frame.Size.Height + objFolder.View.Frame.Height));
								}

							}
						});
						// Appended on the worker thread after the row's view step, in table row
						// order, regardless of addRemovePath.
						staticGlobalConst1.pbmUserObj.lipathPhoto.Add (pPath);
					}

					// When rebuilding with 13 or more rows, the document view is shrunk once by the height of the
					// last row view created. The queued row callbacks run before this one on the
					// main thread, so every growth step has already been applied when the shrink
					// happens.
					if (addRemovePath && dspath.Tables [0].Rows.Count >= 13) {
						InvokeOnMainThread (()=>{
							this.docView.SetFrameSize (new CGSize (this.docView.Frame.Size.Width, this.docView.Frame.Size.Height - objFolder.View.Frame.Height));
						});
					}

					// An empty table shows boxphoto in place of the header, scroll view and
					// vertiPhoto; a non-empty one does the reverse, and the busy image is hidden
					// in both branches.
					if (dspath.Tables [0].Rows.Count == 0) {
						InvokeOnMainThread (()=>{
							this.nsflpPhotoHeader.Hidden = true;
							this.boxphoto.Hidden = false;
							this.photoscroll.Hidden = true;
							this.vertiPhoto.Hidden = true;
							this.imageBusyNeed.Hidden = true;
						});
					} else {
						InvokeOnMainThread (()=>{
							this.nsflpPhotoHeader.Hidden = false;
							this.boxphoto.Hidden = true;
							this.photoscroll.Hidden = false;
							this.vertiPhoto.Hidden = false;
							this.imageBusyNeed.Hidden = true;
						});
					}
				}


				// Runs on every path that did not throw, including the no-table case, putting the
				// status area into its waiting state before getPhotoStatusMessage(true, true) is
				// called.
				InvokeOnMainThread (()=>{
					this.nslblPhotoStatusLine1.StringValue = "initializing... pls wait";
					this.nslblPhotoStatusLine2.StringValue = "initializing... pls wait";
					this.pbBusyPhotoCount1.Hidden = false;
				});
				getPhotoStatusMessage (true, true);

				//region run the folder 
				if (blGPath) {
					// The folder-tree worker receives a two-element array: the path taken from the
					// argument and the "PHOTO" tag. RunWorkerAsync throws
					// InvalidOperationException if that worker is still busy, and the catch below
					// logs it.
					string[] strArg = { strGpath, "PHOTO" };
					bgwShowFolderTree.RunWorkerAsync (strArg);
				}
			}
			catch (Exception ex) {
				// Each failure is reported twice, first as one string joining message, ToString
				// and stack trace, then as the exception itself passed to errorLogging.
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}

		/// <summary>
		/// Shows the given controller's view in a popover on the right edge (MaxXEdge) of sender.
		/// Because the positioning rectangle is CGRect.Empty, AppKit uses sender's bounds. The
		/// method is static and touches no window state, but like any AppKit call it belongs on the
		/// main thread.
		/// </summary>
		public static void openTips(NSViewController user,NSView sender)
		{
			try
			{
				var popover = new NSPopover ();
				popover.ContentViewController = user;
				popover.Behavior = NSPopoverBehavior.Semitransient;
				popover.Show (CGRect.Empty, sender, NSRectEdge.MaxXEdge);
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}

		/// <summary>
		/// Writes straight to the single-file bar and its label without InvokeOnMainThread, so
		/// callers must already be on the main thread; any exception is discarded without logging.
		/// </summary>
		public void getPhotoPbarUpdateSingleFile(int pbar,string speed){
			try{
				nspBarPhotoSingle.IntValue = pbar;
				nslbarPbarPhoto.StringValue=speed;

			}
			catch(Exception ex)
			{
			}
		}
		/// <summary>
		/// Progress callback for one transfer slot, driving pBarPhotoSingle1. start is the number
		/// of bytes done so far and fileLength the file size; uploadDownload is not read. A dtStart
		/// of DateTime.MinValue signals completion, and any other value is the transfer start time
		/// used for speed and throttling.
		/// </summary>
		void updatePValueThread1(long fileLength,long start, DateTime dtStart,bool uploadDownload)
		{
			try 
			{
				// On completion the bar is set to 100 and bytesUploadedOrDownloaded is set to 100.
				// Together with the percent stored below, this means that field holds a
				// percentage, not a byte count.
				if (dtStart == DateTime.MinValue) {
					//---- means the file is completed
					InvokeOnMainThread (()=>{ 
						this.nslbarPbarPhoto.StringValue="100 % (processing)";
						this.pBarPhotoSingle1.DoubleValue = 100;
						if(staticGlobalConst1.pbmFilePhoto!=null)
						{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=(int)100;}
					});
				} else {
					// Shared text such as "2048/8192", written from the calling thread. Every slot
					// writes this same field, so it reflects whichever slot reported last.
					staticGlobalConst1.photoUploadedByte=start.ToString()+"/"+fileLength.ToString();
					int percent=0;
					Console.WriteLine(DateTime.Now.ToString()+" inside updatePValue > "+start+"/"+fileLength);
					InvokeOnMainThread (()=>{
						// percent is computed inside the main-thread block; a result outside 0 to
						// 100 skips the whole UI update, including the time estimate.
						percent =utilityFn.calculatePercentage (start,fileLength);
						if(percent>=0 && percent<=100)
						{
							this.pBarPhotoSingle1.DoubleValue = percent;
							if(staticGlobalConst1.pbmFilePhoto!=null)
							{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=percent;}
							nslbarPbarPhoto.StringValue=percent+"% ("+utilityFn.calculateKbps(dtStart,start,true)+")";
							// Remaining bytes are the queue total from getTotalBytesRemaining plus
							// what is left of this file. Example: 10,000,000 queued, fileLength
							// 2,000,000 and start 500,000 give 11,500,000, and at
							// photoUploadSpeedInBps 100,000 that is 115 seconds, passed as 1 min
							// 55 s to getSecsRemainingText.
							double dds=getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesPhoto,true);
							dds=dds+fileLength-start;
							// At a speed of 1 or less the estimate is skipped, so the label keeps
							// its previous text and no division by zero can occur.
							if(staticGlobalConst1.photoUploadSpeedInBps>1)
							{
								double ddss=(dds/staticGlobalConst1.photoUploadSpeedInBps);
								nslblTimeRemPhoto.StringValue=getSecsRemainingText(TimeSpan.FromSeconds(ddss));
							}
						}
					});
					// Sleeps the calling thread for whatever calculateSleepDuration returns, so
					// this must not be called on the main thread. Convert.ToInt32(start) throws
					// OverflowException once start passes int.MaxValue (about 2 GiB); the catch
					// then logs it and the sleep is skipped, while the UI update above is not
					// undone.
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart,Convert.ToInt32(start))));
				}			
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}
		/// <summary>
		/// Same steps as updatePValueThread1 but moves pBarPhotoSingle2; the speed label,
		/// time-remaining label and shared file state are the same ones every slot writes.
		/// </summary>
		void updatePValueThread2(long fileLength,long start, DateTime dtStart,bool uploadDownload)
		{
			try 
			{
				if (dtStart == DateTime.MinValue) {
					//---- means the file is completed
					InvokeOnMainThread (()=>{ 
						this.nslbarPbarPhoto.StringValue="100 % (processing)";
						this.pBarPhotoSingle2.DoubleValue = 100;
						if(staticGlobalConst1.pbmFilePhoto!=null)
						{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=(int)100;}
					});
				} else {
					staticGlobalConst1.photoUploadedByte=start.ToString()+"/"+fileLength.ToString();
					int percent=0;
					Console.WriteLine(DateTime.Now.ToString()+" inside updatePValue > "+start+"/"+fileLength);
					InvokeOnMainThread (()=>{
						percent =utilityFn.calculatePercentage (start,fileLength);
						if(percent>=0 && percent<=100)
						{
							this.pBarPhotoSingle2.DoubleValue = percent;
							if(staticGlobalConst1.pbmFilePhoto!=null)
							{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=percent;}
							nslbarPbarPhoto.StringValue=percent+"% ("+utilityFn.calculateKbps(dtStart,start,true)+")";
							double dds=getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesPhoto,true);
							dds=dds+fileLength-start;
							if(staticGlobalConst1.photoUploadSpeedInBps>1)
							{
								double ddss=(dds/staticGlobalConst1.photoUploadSpeedInBps);
								nslblTimeRemPhoto.StringValue=getSecsRemainingText(TimeSpan.FromSeconds(ddss));
							}
						}
					});
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart,Convert.ToInt32(start))));
				}			
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}
		/// <summary>
		/// Same steps as updatePValueThread1 for slot 3, moving pBarPhotoSingle3 while sharing
		/// every other label and field with the other slots.
		/// </summary>
		void updatePValueThread3(long fileLength,long start, DateTime dtStart,bool uploadDownload)
		{
			try 
			{
				if (dtStart == DateTime.MinValue) {
					//---- means the file is completed
					InvokeOnMainThread (()=>{ 
						this.nslbarPbarPhoto.StringValue="100 % (processing)";
						this.pBarPhotoSingle3.DoubleValue = 100;
						if(staticGlobalConst1.pbmFilePhoto!=null)
						{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=(int)100;}
					});
				} else {
					staticGlobalConst1.photoUploadedByte=start.ToString()+"/"+fileLength.ToString();
					int percent=0;
					Console.WriteLine(DateTime.Now.ToString()+" inside updatePValue > "+start+"/"+fileLength);
					InvokeOnMainThread (()=>{
						percent =utilityFn.calculatePercentage (start,fileLength);
						if(percent>=0 && percent<=100)
						{
							this.pBarPhotoSingle3.DoubleValue = percent;
							if(staticGlobalConst1.pbmFilePhoto!=null)
							{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=percent;}
							nslbarPbarPhoto.StringValue=percent+"% ("+utilityFn.calculateKbps(dtStart,start,true)+")";
							double dds=getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesPhoto,true);
							dds=dds+fileLength-start;
							if(staticGlobalConst1.photoUploadSpeedInBps>1)
							{
								double ddss=(dds/staticGlobalConst1.photoUploadSpeedInBps);
								nslblTimeRemPhoto.StringValue=getSecsRemainingText(TimeSpan.FromSeconds(ddss));
							}
						}
					});
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart,Convert.ToInt32(start))));
				}			
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}
		/// <summary>
		/// Same steps as updatePValueThread1 for slot 4, moving pBarPhotoSingle4; the completion
		/// signal is again a dtStart of DateTime.MinValue.
		/// </summary>
		void updatePValueThread4(long fileLength,long start, DateTime dtStart,bool uploadDownload)
		{
			try 
			{
				if (dtStart == DateTime.MinValue) {
					//---- means the file is completed
					InvokeOnMainThread (()=>{ 
						this.nslbarPbarPhoto.StringValue="100 % (processing)";
						this.pBarPhotoSingle4.DoubleValue = 100;
						if(staticGlobalConst1.pbmFilePhoto!=null)
						{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=(int)100;}
					});
				} else {
					staticGlobalConst1.photoUploadedByte=start.ToString()+"/"+fileLength.ToString();
					int percent=0;
					Console.WriteLine(DateTime.Now.ToString()+" inside updatePValue > "+start+"/"+fileLength);
					InvokeOnMainThread (()=>{
						percent =utilityFn.calculatePercentage (start,fileLength);
						if(percent>=0 && percent<=100)
						{
							this.pBarPhotoSingle4.DoubleValue = percent;
							if(staticGlobalConst1.pbmFilePhoto!=null)
							{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=percent;}
							nslbarPbarPhoto.StringValue=percent+"% ("+utilityFn.calculateKbps(dtStart,start,true)+")";
							double dds=getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesPhoto,true);
							dds=dds+fileLength-start;
							if(staticGlobalConst1.photoUploadSpeedInBps>1)
							{
								double ddss=(dds/staticGlobalConst1.photoUploadSpeedInBps);
								nslblTimeRemPhoto.StringValue=getSecsRemainingText(TimeSpan.FromSeconds(ddss));
							}
						}
					});
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart,Convert.ToInt32(start))));
				}			
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}
		/// <summary>
		/// Same steps as updatePValueThread1 for slot 5, moving pBarPhotoSingle5 and sleeping the
		/// calling thread after each non-final report.
		/// </summary>
		void updatePValueThread5(long fileLength,long start, DateTime dtStart,bool uploadDownload)
		{
			try 
			{
				if (dtStart == DateTime.MinValue) {
					//---- means the file is completed
					InvokeOnMainThread (()=>{ 
						this.nslbarPbarPhoto.StringValue="100 % (processing)";
						this.pBarPhotoSingle5.DoubleValue = 100;
						if(staticGlobalConst1.pbmFilePhoto!=null)
						{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=(int)100;}
					});
				} else {
					staticGlobalConst1.photoUploadedByte=start.ToString()+"/"+fileLength.ToString();
					int percent=0;
					Console.WriteLine(DateTime.Now.ToString()+" inside updatePValue > "+start+"/"+fileLength);
					InvokeOnMainThread (()=>{
						percent =utilityFn.calculatePercentage (start,fileLength);
						if(percent>=0 && percent<=100)
						{
							this.pBarPhotoSingle5.DoubleValue = percent;
							if(staticGlobalConst1.pbmFilePhoto!=null)
							{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=percent;}
							nslbarPbarPhoto.StringValue=percent+"% ("+utilityFn.calculateKbps(dtStart,start,true)+")";
							double dds=getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesPhoto,true);
							dds=dds+fileLength-start;
							if(staticGlobalConst1.photoUploadSpeedInBps>1)
							{
								double ddss=(dds/staticGlobalConst1.photoUploadSpeedInBps);
								nslblTimeRemPhoto.StringValue=getSecsRemainingText(TimeSpan.FromSeconds(ddss));
							}
						}
					});
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart,Convert.ToInt32(start))));
				}			
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}
		/// <summary>
		/// Same steps as updatePValueThread1 for slot 6, moving pBarPhotoSingle6; its percent also
		/// overwrites the shared pbmFilePhoto record.
		/// </summary>
		void updatePValueThread6(long fileLength,long start, DateTime dtStart,bool uploadDownload)
		{
			try 
			{
				if (dtStart == DateTime.MinValue) {
					//---- means the file is completed
					InvokeOnMainThread (()=>{ 
						this.nslbarPbarPhoto.StringValue="100 % (processing)";
						this.pBarPhotoSingle6.DoubleValue = 100;
						if(staticGlobalConst1.pbmFilePhoto!=null)
						{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=(int)100;}
					});
				} else {
					staticGlobalConst1.photoUploadedByte=start.ToString()+"/"+fileLength.ToString();
					int percent=0;
					Console.WriteLine(DateTime.Now.ToString()+" inside updatePValue > "+start+"/"+fileLength);
					InvokeOnMainThread (()=>{
						percent =utilityFn.calculatePercentage (start,fileLength);
						if(percent>=0 && percent<=100)
						{
							this.pBarPhotoSingle6.DoubleValue = percent;
							if(staticGlobalConst1.pbmFilePhoto!=null)
							{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=percent;}
							nslbarPbarPhoto.StringValue=percent+"% ("+utilityFn.calculateKbps(dtStart,start,true)+")";
							double dds=getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesPhoto,true);
							dds=dds+fileLength-start;
							if(staticGlobalConst1.photoUploadSpeedInBps>1)
							{
								double ddss=(dds/staticGlobalConst1.photoUploadSpeedInBps);
								nslblTimeRemPhoto.StringValue=getSecsRemainingText(TimeSpan.FromSeconds(ddss));
							}
						}
					});
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart,Convert.ToInt32(start))));
				}			
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}
		/// <summary>
		/// Same steps as updatePValueThread1 for slot 7, moving pBarPhotoSingle7 and writing the
		/// shared speed and time-remaining labels.
		/// </summary>
		void updatePValueThread7(long fileLength,long start, DateTime dtStart,bool uploadDownload)
		{
			try 
			{
				if (dtStart == DateTime.MinValue) {
					//---- means the file is completed
					InvokeOnMainThread (()=>{ 
						this.nslbarPbarPhoto.StringValue="100 % (processing)";
						this.pBarPhotoSingle7.DoubleValue = 100;
						if(staticGlobalConst1.pbmFilePhoto!=null)
						{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=(int)100;}
					});
				} else {
					staticGlobalConst1.photoUploadedByte=start.ToString()+"/"+fileLength.ToString();
					int percent=0;
					Console.WriteLine(DateTime.Now.ToString()+" inside updatePValue > "+start+"/"+fileLength);
					InvokeOnMainThread (()=>{
						percent =utilityFn.calculatePercentage (start,fileLength);
						if(percent>=0 && percent<=100)
						{
							this.pBarPhotoSingle7.DoubleValue = percent;
							if(staticGlobalConst1.pbmFilePhoto!=null)
							{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=percent;}
							nslbarPbarPhoto.StringValue=percent+"% ("+utilityFn.calculateKbps(dtStart,start,true)+")";
							double dds=getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesPhoto,true);
							dds=dds+fileLength-start;
							if(staticGlobalConst1.photoUploadSpeedInBps>1)
							{
								double ddss=(dds/staticGlobalConst1.photoUploadSpeedInBps);
								nslblTimeRemPhoto.StringValue=getSecsRemainingText(TimeSpan.FromSeconds(ddss));
							}
						}
					});
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart,Convert.ToInt32(start))));
				}			
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}
		/// <summary>
		/// Same steps as updatePValueThread1 for slot 8, moving pBarPhotoSingle8; its time estimate
		/// adds this file's remainder to the same queue total.
		/// </summary>
		void updatePValueThread8(long fileLength,long start, DateTime dtStart,bool uploadDownload)
		{
			try 
			{
				if (dtStart == DateTime.MinValue) {
					//---- means the file is completed
					InvokeOnMainThread (()=>{ 
						this.nslbarPbarPhoto.StringValue="100 % (processing)";
						this.pBarPhotoSingle8.DoubleValue = 100;
						if(staticGlobalConst1.pbmFilePhoto!=null)
						{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=(int)100;}
					});
				} else {
					staticGlobalConst1.photoUploadedByte=start.ToString()+"/"+fileLength.ToString();
					int percent=0;
					Console.WriteLine(DateTime.Now.ToString()+" inside updatePValue > "+start+"/"+fileLength);
					InvokeOnMainThread (()=>{
						percent =utilityFn.calculatePercentage (start,fileLength);
						if(percent>=0 && percent<=100)
						{
							this.pBarPhotoSingle8.DoubleValue = percent;
							if(staticGlobalConst1.pbmFilePhoto!=null)
							{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=percent;}
							nslbarPbarPhoto.StringValue=percent+"% ("+utilityFn.calculateKbps(dtStart,start,true)+")";
							double dds=getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesPhoto,true);
							dds=dds+fileLength-start;
							if(staticGlobalConst1.photoUploadSpeedInBps>1)
							{
								double ddss=(dds/staticGlobalConst1.photoUploadSpeedInBps);
								nslblTimeRemPhoto.StringValue=getSecsRemainingText(TimeSpan.FromSeconds(ddss));
							}
						}
					});
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart,Convert.ToInt32(start))));
				}			
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}
		/// <summary>
		/// Same steps as updatePValueThread1 for slot 9, moving pBarPhotoSingle9 while sharing
		/// every other label and field.
		/// </summary>
		void updatePValueThread9(long fileLength,long start, DateTime dtStart,bool uploadDownload)
		{
			try 
			{
				if (dtStart == DateTime.MinValue) {
					//---- means the file is completed
					InvokeOnMainThread (()=>{ 
						this.nslbarPbarPhoto.StringValue="100 % (processing)";
						this.pBarPhotoSingle9.DoubleValue = 100;
						if(staticGlobalConst1.pbmFilePhoto!=null)
						{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=(int)100;}
					});
				} else {
					staticGlobalConst1.photoUploadedByte=start.ToString()+"/"+fileLength.ToString();
					int percent=0;
					Console.WriteLine(DateTime.Now.ToString()+" inside updatePValue > "+start+"/"+fileLength);
					InvokeOnMainThread (()=>{
						percent =utilityFn.calculatePercentage (start,fileLength);
						if(percent>=0 && percent<=100)
						{
							this.pBarPhotoSingle9.DoubleValue = percent;
							if(staticGlobalConst1.pbmFilePhoto!=null)
							{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=percent;}
							nslbarPbarPhoto.StringValue=percent+"% ("+utilityFn.calculateKbps(dtStart,start,true)+")";
							double dds=getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesPhoto,true);
							dds=dds+fileLength-start;
							if(staticGlobalConst1.photoUploadSpeedInBps>1)
							{
								double ddss=(dds/staticGlobalConst1.photoUploadSpeedInBps);
								nslblTimeRemPhoto.StringValue=getSecsRemainingText(TimeSpan.FromSeconds(ddss));
							}
						}
					});
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart,Convert.ToInt32(start))));
				}			
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}
		/// <summary>
		/// Same steps as updatePValueThread1 for slot 10, moving pBarPhotoSingle10; it is the last
		/// of the numbered slots.
		/// </summary>
		void updatePValueThread10(long fileLength,long start, DateTime dtStart,bool uploadDownload)
		{
			try 
			{
				if (dtStart == DateTime.MinValue) {
					//---- means the file is completed
					InvokeOnMainThread (()=>{ 
						this.nslbarPbarPhoto.StringValue="100 % (processing)";
						this.pBarPhotoSingle10.DoubleValue = 100;
						if(staticGlobalConst1.pbmFilePhoto!=null)
						{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=(int)100;}
					});
				} else {
					staticGlobalConst1.photoUploadedByte=start.ToString()+"/"+fileLength.ToString();
					int percent=0;
					Console.WriteLine(DateTime.Now.ToString()+" inside updatePValue > "+start+"/"+fileLength);
					InvokeOnMainThread (()=>{
						percent =utilityFn.calculatePercentage (start,fileLength);
						if(percent>=0 && percent<=100)
						{
							this.pBarPhotoSingle10.DoubleValue = percent;
							if(staticGlobalConst1.pbmFilePhoto!=null)
							{staticGlobalConst1.pbmFilePhoto.bytesUploadedOrDownloaded=percent;}
							nslbarPbarPhoto.StringValue=percent+"% ("+utilityFn.calculateKbps(dtStart,start,true)+")";
							double dds=getTotalBytesRemaining(staticGlobalConst1.pbmUserObj.liFilesPhoto,true);
							dds=dds+fileLength-start;
							if(staticGlobalConst1.photoUploadSpeedInBps>1)
							{
								double ddss=(dds/staticGlobalConst1.photoUploadSpeedInBps);
								nslblTimeRemPhoto.StringValue=getSecsRemainingText(TimeSpan.FromSeconds(ddss));
							}
						}
					});
					Thread.Sleep(Convert.ToInt32(utilityFn.calculateSleepDuration(dtStart,Convert.ToInt32(start))));
				}			
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}

		void updatePValue(long fileLength,long start, DateTime dtStart,bool uploadDownload)
		{
			try 
			{
			}
			catch (Exception ex) {
				utilityFn.pushExeptionDataToLogentires (ex.Message+" > "+ex.ToString()+" > "+ex.StackTrace);
				utilityFn.errorLogging (ex);
			}
		}

	}
}
