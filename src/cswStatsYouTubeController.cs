/*
 * Controls a view loaded from the cswStatsYouTube nib and starts a background stats worker once
 * the nib is awake. The TokenCl-taking constructor stores the account token and wires the worker's
 * DoWork handler. AwakeFromNib then starts the worker only when a token was supplied and the
 * worker is not already running. Controllers built through the handle or coder constructors have
 * no token, so in the shown code they never start the worker.
 */
using System;
using System.ComponentModel;

using Foundation;
using AppKit;

using System.Xml.XPath;




using System.Net.Http;
using System.Web;
using Google.Apis.Drive.v2;
using Newtonsoft.Json;

using Google.GData.Photos;
using Google.GData.Client;


namespace DravoTia
{
    public partial class cswStatsYouTubeController : NSViewController
    {
        /// <summary>
        /// Null unless the TokenCl constructor was used; AwakeFromNib checks it before starting the
        /// worker.
        /// </summary>
        private TokenCl tc;
        private BackgroundWorker bgwRetrieveStats = new BackgroundWorker();

        #region Constructors

        // Called when created from unmanaged code
        public cswStatsYouTubeController(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public cswStatsYouTubeController(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public cswStatsYouTubeController(TokenCl tcL)
            : base("cswStatsYouTube", NSBundle.MainBundle)
        {
            Initialize();
            tc = tcL;
            bgwRetrieveStats.DoWork += bgwRetrieveStats_DoWork;
        }

        // Shared initialization code
        void Initialize()
        {
        }
        #endregion

        //strongly typed view accessor
        public new cswStatsYouTube View
        {
            get
            {
                return (cswStatsYouTube)base.View;
            }
        }

        void bgwRetrieveStats_DoWork(object sender, DoWorkEventArgs e)
        {
         
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            if (tc != null)
            {
                // RunWorkerAsync throws if the worker is already busy, so a repeated AwakeFromNib
                // during a run is skipped.
                if (!bgwRetrieveStats.IsBusy)
                {
                    bgwRetrieveStats.RunWorkerAsync();
                }
            }
        }
    }
}
