/*
 * Controls a help window that shows a live-support web page and a checkbox for whether help
 * appears at startup. WindowDidLoad marks the help page as open in shared global state and sets
 * the checkbox from the current user's showHelpOnStart flag. Toggling the checkbox first updates
 * the pbmIndividualSetting row for that user's login id and only then mirrors the value into the
 * in-memory user object. If the update throws, the in-memory flag is left as it was and the
 * exception is only logged.
 */
using System;
using Foundation;
using AppKit;
using WebKit;

namespace DravoTia
{
    public partial class learnPbmChatController : NSWindowController
    {
        private MainWindowController pbmMain;

        #region Constructors

        // Called when created from unmanaged code
        public learnPbmChatController(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public learnPbmChatController(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        public learnPbmChatController(MainWindowController pbmMainL)
            : base("learnPbmChat")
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
        public new learnPbmChat Window
        {
            get
            {
                return (learnPbmChat)base.Window;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // The support page is loaded over HTTPS.
            webview.MainFrameUrl = "https://livesupport.example/CheckIP/LiveSupport.html";
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            // Global flag other code can read to tell that the help window is open.
            staticGlobalConst1.helpPageOpen = true;
            nschkbxlearnPbm.State = utilityFn.convertBoolToNscellState(staticGlobalConst1.pbmUserObj.showHelpOnStart);
        }

        void chkbxlearnPbm_CheckedChanged(NSObject sender)
        {
            try
            {
                // The sender is the checkbox wired through CheckboxChangedAction; any other sender
                // fails the cast and is logged like other errors.
                NSButton chkBox = (NSButton)sender;
                pbmSqliteHelper.insertDeleteUpdateQuery("update pbmIndividualSetting SET showHelpOnStart = '" + utilityFn.convertCheckboxStateToInt(chkBox) 
                    + "' WHERE pbmLoginId =" + staticGlobalConst1.pbmUserObj.pbmLoginId);
                staticGlobalConst1.pbmUserObj.showHelpOnStart = utilityFn.convertCheckboxStateToBool(chkBox);
            }
            catch(Exception ex)
            {
                utilityFn.pushExeptionDataToLogentires(ex.ToString());
            }
        }
    }
}
