/*
 * Runs the free-trial window. A Try Now click starts a background worker that records a three-day
 * Professional trial for the signed-in user through the web service, while two labels show
 * progress. The worker's DoWork shows the wait label and sends the request off the main thread.
 * Its completion handler then swaps the wait label for the success label. Every label change goes
 * through InvokeOnMainThread, and closing by title bar or code goes through Close, which clears
 * Running.
 */
using System;
using AppKit;
using Foundation;
using WebKit;
using System.ComponentModel;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DravoTia
{
    public partial class FreeTrailController : NSWindowController
    {
        /// <summary>
        /// Holds the latest worker; each click builds a new one and replaces this reference.
        /// </summary>
        private BackgroundWorker bgw_subscribe;
        bool running = true;
        #region Constructors

        // Called when created from unmanaged code
        public FreeTrailController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public FreeTrailController(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        // Call to load from the XIB/NIB file
        public FreeTrailController() : base("FreeTrail")
        {
            Initialize();
        }
        // Shared initialization code
        void Initialize()
        {
            
        }
        #endregion

        public new FreeTrail Window => (FreeTrail)base.Window;

        public bool Running
        {
            get { return running; }
            private set { running = value; }

        }
        /// <summary>
        /// Closes the controller and then its window, and only afterwards clears Running, so
        /// Running reads false from then on.
        /// </summary>
        public override void Close()
        {
            base.Close();
            Window.Close();
            Running = false;
        }
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            var w = Window;
            // Routes title-bar closes through Close so Running is cleared the same way as for a
            // close made in code. Returning true lets the window close.
            w.WindowShouldClose += sender =>
            {
                Close();
                return true;
            };
            // Turns off cascading so the window keeps its nib position instead of being offset
            // from earlier windows.
            ShouldCascadeWindows = false;
            // Both labels start hidden until a trial request begins.
            InvokeOnMainThread(() =>
            {
                lblWait.Hidden = true;
                lblSuccess.Hidden = true;
            });
        }
        private void TryNowClick()
        {
            try
            {
               bgw_subscribe = new BackgroundWorker();
                bgw_subscribe.DoWork += new DoWorkEventHandler(Bgw_subscribe_DoWork);
                bgw_subscribe.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Bgw_subscribe_RunWorkerCompleted);
                // Passes the plan name that DoWork reads from e.Argument.
                bgw_subscribe.RunWorkerAsync("Professional");
            }
            catch (Exception)
            {
            }
        }
        private void Bgw_subscribe_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Upper-casing makes the match ignore letter case, so "professional" also passes.
                // Any other argument ends the work without a request.
                if (e.Argument.ToString().ToUpper()== "PROFESSIONAL")
                {
                    
                    InvokeOnMainThread(() =>
                    {
                        
                        lblWait.Hidden = false;
                    });
                    // Runs synchronously on the worker thread, so the completion handler fires
                    // only after this call returns.
                    Trail_Professional();
                }
            }
            catch (Exception)
            {

                
            }
        }

        /// <summary>
        /// Swaps the wait label for the success label once DoWork has returned.
        /// </summary>
        private void Bgw_subscribe_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                InvokeOnMainThread(() =>
                {
                    lblWait.Hidden = true;
                    lblSuccess.Hidden = false;
                });

            }
            catch (Exception)
            {
                         
            }
        }
        private void Trail_Professional()
        {
            try
            {


                
                // Builds the trial record as string pairs serialized to indented JSON. It holds
                // the user's email, the item name, subscriber type PROFESSIONAL, subscription type
                // "0" and an end date.
                Dictionary<string, string> loginLoc = new Dictionary<string, string>();
                loginLoc.Add("email", staticGlobalConst1.pbmUserObj.pbmLoginEmail);
                loginLoc.Add("item_name", "DravoTia Professional Trail");
                // The end date is the local date plus three days, formatted yyyy-MM-dd, so the
                // time of day is dropped.
                loginLoc.Add("discontinue_on", DateTime.Now.AddDays(3).ToString("yyyy-MM-dd"));
                loginLoc.Add("subscriber_type", "PROFESSIONAL");
                loginLoc.Add("subscription_type", "0");
                String pbmPaymentInfo = JsonConvert.SerializeObject(loginLoc, Formatting.Indented);

                Dictionary<string, string> nameValPhotosIns = new Dictionary<string, string>();
                String josPbmPhotosIns = JsonConvert.SerializeObject(nameValPhotosIns, Formatting.Indented);
                // Sends the JSON with POST to the endpoint named by
                // pbmWebServiceNew.PaymentInfoGet. Any exception is caught below, so the worker
                // still completes.
                pbmWebServiceNew.UpdateDatabaseNewAPI(pbmWebServiceNew.PaymentInfoGet, "POST", pbmPaymentInfo);
             
            }
            catch (Exception)
            {


            }
           
   
        }
        #region  ----------- events --------------
        /// <summary>
        /// Button action wired in the nib. It only starts the worker, so the click returns at once.
        /// </summary>
        partial void btnTryNow(Foundation.NSObject sender)
        {
            TryNowClick();
        }
        #endregion

    }
}
