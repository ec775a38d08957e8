/*
 * Collects a user's error report in a window and emails it in the background. The SendReport
 * action starts bgwFeedback, and its DoWork handler is attached in AwakeFromNib. That handler
 * disables the controls and builds an HTML body from the text fields and activity values. When the
 * debug checkbox is on and the local SQLite database exists, it copies the database to a
 * timestamped file, hands the copy to uploadDropboxPhoto1, then deletes it. The message is sent
 * over SMTP, with every UI access marshalled to the main thread, and the finally block re-enables
 * the controls whether sending succeeded or failed.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Net.Mail;
using Microsoft.Win32;

using Mono.Data.Sqlite;
using Foundation;
using AppKit;
using ObjCRuntime;
using Dropbox.Api;
using Dropbox.Api.Files;
using System.Net.Http;
using Newtonsoft.Json;

namespace DravoTia
{
    public partial class DebugInfoController : NSWindowController
    {

        #region Declarations

        /// <summary>
        /// Runs bgwFeedback_DoWork off the main thread; the handler is attached only in
        /// AwakeFromNib, so a run started before the nib loads does no work.
        /// </summary>
        private BackgroundWorker bgwFeedback = new BackgroundWorker();

        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public DebugInfoController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public DebugInfoController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public DebugInfoController() : base("DebugInfo")
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        //strongly typed window accessor
        public new DebugInfo Window
        {
            get { return (DebugInfo)base.Window; }
        }

        #region Events

        partial void SendReport(NSObject sender)
        {
            try
            {
                // BackgroundWorker throws InvalidOperationException while it is still busy, so a
                // second click during a send is only logged here and no second report starts.
                bgwFeedback.RunWorkerAsync();
            }
            catch (Exception ex1)
            {
                Console.WriteLine(ex1.ToString());
            }
        }
        #endregion

        #region Methods

        public override void AwakeFromNib()
        {
            try
            {
                bgwFeedback.DoWork += bgwFeedback_DoWork;
                // If pbmUserObj is null this throws and the catch logs it; because DoWork was
                // attached on the line before, sending still works.
                txtemailaddress.StringValue = staticGlobalConst1.pbmUserObj.pbmLoginEmail;
            }
            catch (Exception ex1)
            {
                Console.WriteLine(ex1);
            }
        }

        #endregion

        #region " Background Workers "
        private void bgwFeedback_DoWork(object sender, DoWorkEventArgs e)
        {
            string fileTtobeAttached = "";
            MailMessage mailmsg = null;

            try
            {
                // Disabling the button and text box keeps the user from starting or editing
                // another report while this one is built.
                InvokeOnMainThread(() =>
                {
                    senderrorbtn.Enabled = false;
                    nspbBusy.Hidden = false;
                    txtbx1.Enabled = false;
                });

                mailmsg = new MailMessage();
                mailmsg.To.Add("DravoTia <team@dravotia.com>");
                string myEmailAddress = "";
                // Without a signed-in user, the team address is used as the sender and in the
                // subject line.
                if (staticGlobalConst1.pbmUserObj == null)
                {
                    myEmailAddress = "DravoTia <team@dravotia.com>";
                }
                else
                {
                    myEmailAddress = staticGlobalConst1.pbmUserObj.pbmLoginEmail;
                }

                mailmsg.From = new MailAddress(myEmailAddress);
                mailmsg.Subject = "DravoTia Error Report " + myEmailAddress;
                mailmsg.IsBodyHtml = true;

                string Body = "";
                Body = Body + "DravoTia Error Report from User<br>" + myEmailAddress + "<br>";
                Body = Body + "<br>" + DateTime.Now.ToString();

                // InvokeOnMainThread waits for the delegate to finish, so Body already holds the
                // typed text and email when the next append runs.
                InvokeOnMainThread(() =>
                {
                    Body = Body + "<br>" + txtbx1.StringValue.Trim();
                    Body = Body + "<br>Email :" + txtemailaddress.StringValue.Trim();
                });

                Body = Body + "<br>Machine ID :" + DravoTia.belsaRen.pbmActivity.machineId;
                Body = Body + "<br>External IP address :" + DravoTia.belsaRen.pbmActivity.externalIP;
                Body = Body + "<br>Pbm Windows Version :" + DravoTia.belsaRen.pbmActivity.pbmVersion;

                string sqlitepbmPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "dravotiaDb.sqlite");
                // The current user object is read again here; without one, an empty name prefix and
                // the system temp folder are used.
                string sqlitedestFileName = (staticGlobalConst1.pbmUserObj == null ? "" : staticGlobalConst1.pbmUserObj.pbmLoginEmail) + "_" +
                    DateTime.Now.ToString().Replace(":", "_").Replace("-", "_").Replace("/", "_") + "_Mac_" + "dravotiaDb.sqlite";
                // Colons, hyphens and slashes in the culture-dependent date string above become
                // underscores, so the file name has no path separators or colons, though spaces
                // remain.
                string sqlitepbmAppBackupPath = System.IO.Path.Combine(staticGlobalConst1.pbmUserObj == null ? System.IO.Path.GetTempPath() : staticGlobalConst1.pbmUserObj.myComputerSavePathTemp, sqlitedestFileName);

                bool checkBoxState = false;
                // The checkbox is read on the main thread into a local, since AppKit controls are
                // not read from the worker thread.
                InvokeOnMainThread(() =>
                {
                    if (chkdebug.State == NSCellStateValue.On)
                    {
                        checkBoxState = true;
                    }
                });

                // Overwrite is true so an earlier copy with the same name is replaced.
                if (checkBoxState && System.IO.File.Exists(sqlitepbmPath))
                {
                    File.Copy(sqlitepbmPath, sqlitepbmAppBackupPath, true);
                }

                // Under the same condition as the copy, the Dropbox note is added and the
                // temporary copy removed even if the upload raised, since uploadDropboxPhoto1
                // catches its own exceptions.
                if (checkBoxState && System.IO.File.Exists(sqlitepbmPath))
                {

                    uploadDropboxPhoto1("", sqlitedestFileName, sqlitepbmAppBackupPath);

                    Body = Body + "<br>Debug file attached in dropbox : " + sqlitedestFileName;

                    if (System.IO.File.Exists(sqlitepbmAppBackupPath))
                    {
                        File.Delete(sqlitepbmAppBackupPath);
                    }
                }

                mailmsg.Body = Body;

                // Server and port come from the application's config file; any failure building or
                // sending the message lands in the catch block below.
                SmtpClient smtpClient = new SmtpClient(System.Configuration.ConfigurationManager.AppSettings["smtpServer"], Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["smtpPort"]));
                // 60 * 60 * 1000 = 3,600,000 ms, one hour, in place of SmtpClient's default of
                // 100,000 ms.
                smtpClient.Timeout = 60 * 60 * 1000;
                smtpClient.Credentials = new System.Net.NetworkCredential("SMTP_USERNAME", "SMTP_PASSWORD");

                smtpClient.Send(mailmsg);

                // Runs only after Send returned; the window is closed after the user dismisses the
                // thank-you alert.
                InvokeOnMainThread(() =>
                {
                    nspbBusy.Hidden = true;
                    var result = NSAlert.WithMessage("Thanks for your feedback.", "OK", "", "", String.Empty).RunModal();
                    this.Close();
                });

                return;
            }
            catch (Exception ex)
            {
                // The alert is modal and InvokeOnMainThread waits for it, so the exception is
                // logged only after the user dismisses the message.
                InvokeOnMainThread(() =>
                {
                    var result1 = NSAlert.WithMessage("This email could not be sent. Please contact us via email at team@dravotia.com", "OK", "", "", String.Empty).RunModal();
                    nspbBusy.Hidden = true;
                });
                utilityFn.errorLogging(ex);
                return;
            }
            finally
            {
                if (mailmsg != null)
                {
                    mailmsg.Dispose();
                }
                if (File.Exists(fileTtobeAttached))
                {
                    File.Delete(fileTtobeAttached);
                }

                // Runs after both the success and failure paths so another attempt is possible;
                // the inner try keeps any exception from escaping the main-thread delegate.
                InvokeOnMainThread(() =>
                {
                    try
                    {
                        senderrorbtn.Enabled = true;
                        txtbx1.Enabled = true;
                    }
                    catch (Exception ex1)
                    {

                    }
                });
            }
        }

        /// <summary>
        /// Replaces the folder argument with the current login email, validates the account for the
        /// token found by liDefaultTokenSearchDemoAct for "DROPBOX", and forms the remote path
        /// folder/fileName; any exception, including a null user object, is swallowed.
        /// </summary>
        private static void uploadDropboxPhoto1(string uploadInFolder, string fileName, string filePath)
        {
            try
            {
                uploadInFolder = staticGlobalConst1.pbmUserObj.pbmLoginEmail;
                DravoTia.belsaRen.pbmServiceTokenRelated.validateAccount(utilityFn.liDefaultTokenSearchDemoAct("DROPBOX"));

                string dropboxPhotoFilePath = uploadInFolder + "/" + fileName;
            }
            catch (Exception ex1)
            {
            }
        }
        #endregion

    }
}
