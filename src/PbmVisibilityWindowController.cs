/*
 * Shows a per-item visibility and description settings window with one view for each upload
 * service, fills it from the newest matching lVisibility row, and writes the edited values back as
 * a new row. The three-argument constructor stores the path, the main controller and the
 * photo/video flag before the nib loads. AwakeFromNib then stacks the seven service views inside
 * parentview, shows only the Flickr one, and calls WindowLoad to copy stored values into the
 * controls. Toolbar actions swap the visible view, and button handlers keep each radio group to a
 * single choice. btnSave_Click validates the Facebook choices, replaces the row for the same
 * lPathPhotoId and closes the window, which sets Running to false.
 */
using System;

using Foundation;
using AppKit;

namespace DravoTia
{
    /// <summary>
    /// The Register name must match the class name the nib refers to, or the runtime cannot bind
    /// outlets and actions to this managed type.
    /// </summary>
    [Register ("PbmVisibilityWindowController")]
    public class PbmVisibilityWindowController : NSWindowController
    {
        #region Private Variables
        /// <summary>
        /// Set only by the three-argument constructor; the constructors used by the runtime leave
        /// it null.
        /// </summary>
        MainWindowController pbmMain;
        /// <summary>
        /// Supplies fullPath for the heading and lPathPhotoId, the key for every lVisibility query
        /// and for the delete and insert in btnSave_Click. It is null under the two runtime
        /// constructors, so WindowLoad then throws and its catch only logs the exception.
        /// </summary>
        pbmPath pathT;
        /// <summary>
        /// The fields ending in B hold the flags WindowLoad parsed from the stored row. Each is
        /// assigned just before the control it matches, so a parse failure leaves the later fields
        /// at false.
        /// </summary>
        bool rbPicasaAlbumIsPublicB = false;
        bool rbPicasaAlbumIsUnlistedB = false;
        bool chkbxSmugmugAlbumIsPublicB = false;
        bool chkbxSmugmugAlbumIsSearchableB = false;
        bool rbFacebookAlbumPrivEveryoneB = false;
        bool rbFacebookAlbumPrivFoFB = false;
        bool rbFacebookAlbumPrivAllFB = false;
        bool rbFacebookPhotoPrivEveryoneB = false;
        bool rbFacebookPhotoPrivFoFB = false;
        bool rbFacebookPhotoPrivAllFB = false;
        bool rbPicasaAlbumIsPrivateB = false;
        bool chkbxSmugmugAlbumIsProtectedB = false;
        bool rbFacebookAlbumPrivSelfB = false;
        bool rbFacebookPhotoPrivSelfB = false;
        /// <summary>
        /// When false, AwakeFromNib disables the three Picasa cells, so whatever state WindowLoad
        /// gave them stays fixed until save.
        /// </summary>
        bool isPhotoOrVideo = false;

        //PBM_1104
        bool running = true;
        #endregion
        #region Constructors

        // Called when created from unmanaged code
        public PbmVisibilityWindowController (nint handle) : base (handle)
        {
			// Initialize is empty, so these constructors only forward the native handle or coder
			// to the base class.
			Initialize();
        
        }
        
        // Called when created directly from a XIB file
		[Export ("initWithCoder:")]
        public PbmVisibilityWindowController (NSCoder coder) : base (coder)
        {
			Initialize();
        }
        
		// Call to load from the XIB/NIB file
		public PbmVisibilityWindowController (pbmPath pathL, MainWindowController pbmMainL, bool phOrVd) : base ("PbmVisibilityWindow")
        {
			// The base call names the nib but does not load it; NSWindowController loads its nib
			// when Window is first read. That delay is why the three fields below are already set
			// by the time AwakeFromNib and WindowLoad read them.
			Initialize();
            pbmMain = pbmMainL;
            pathT = pathL;
            isPhotoOrVideo = phOrVd;
        }
        #endregion
        /// <summary>
        /// Runs from all three constructors; it is empty, so any common setup added here runs
        /// before the fields are assigned in the nib constructor.
        /// </summary>
        void Initialize ()
        {
        }

        #region Properties
        //strongly typed window accessor
        public new PbmVisibilityWindow Window
        {
            get
            {
                // The cast throws InvalidCastException if the nib's window is not a
                // PbmVisibilityWindow.
                return (PbmVisibilityWindow)base.Window;
            }
        }

        //PBM_1104
        public bool Running
        {
            // Starts true and becomes false only in Close. Callers can poll it to learn that the
            // window has finished; the private setter keeps every change inside this class.
            get { return running; }
            private set { running = value; }
        }
        #endregion

        #region Outlets
        /// <summary>
        /// Outlets are filled from the nib's connections when it loads. alAF, aleevery, alff and
        /// alSF form one group that AwakeFromNib keeps to a single choice and that btnSave_Click
        /// reads for the album flags.
        /// </summary>
        [Outlet]
        NSButton alAF { get; set; }

        [Outlet]
        NSButton aleevery { get; set; }

        [Outlet]
        NSButton alff { get; set; }

        [Outlet]
        NSButton alSF { get; set; }

        /// <summary>
        /// Loaded from the smugmugAlbumIsProtected column in WindowLoad. btnSave_Click does not
        /// read this box; it derives smugmugAlbumIsProtected from rbSmugMugAlbumIsPrivate.
        /// </summary>
        [Outlet]
        NSButton chkbxSmugmugAlbumIsProtected { get; set; }

        [Outlet]
        NSButton chkbxSmugmugAlbumIsPublic { get; set; }

        [Outlet]
        NSButton chkbxSmugmugAlbumIsSearchable { get; set; }

        /// <summary>
        /// cstnview and the six other NSView outlets below are added to parentview in AwakeFromNib.
        /// All are stacked there, and visibility alone decides which one shows.
        /// </summary>
        [Outlet]
        NSView cstnview { get; set; }

        [Outlet]
        NSView facebookview { get; set; }

        [Outlet]
        NSView googledriveview { get; set; }

        /// <summary>
        /// Shows pathT.fullPath once WindowLoad runs.
        /// </summary>
        [Outlet]
        NSTextField lblHeading { get; set; }

        [Outlet]
        NSView parentview { get; set; }

        /// <summary>
        /// phevery, phAF, phff and phSF are the photo-level counterpart of the album group above,
        /// with the same exclusive handlers and the same save mapping.
        /// </summary>
        [Outlet]
        NSButton phAF { get; set; }

        [Outlet]
        NSButton phevery { get; set; }

        [Outlet]
        NSButton phff { get; set; }

        [Outlet]
        NSView photobucketview { get; set; }

        [Outlet]
        NSButton phSF { get; set; }

        /// <summary>
        /// No shown method reads picasaTabT; only ReleaseDesignerOutlets touches it.
        /// </summary>
        [Outlet]
        NSToolbarItem picasaTabT { get; set; }

        [Outlet]
        NSView picasaview { get; set; }

        /// <summary>
        /// Each of the eight Facebook buttons is set and saved on its own. No handler here clears
        /// the others when one is picked, so any grouping comes from the nib.
        /// facebookValidationPassed checks one mix of them.
        /// </summary>
        [Outlet]
        NSButton rbFacebookAlbumPrivAllF { get; set; }

        [Outlet]
        NSButton rbFacebookAlbumPrivEveryone { get; set; }

        [Outlet]
        NSButton rbFacebookAlbumPrivFoF { get; set; }

        [Outlet]
        NSButton rbFacebookAlbumPrivSelf { get; set; }

        [Outlet]
        NSButton rbFacebookPhotoPrivAllF { get; set; }

        [Outlet]
        NSButton rbFacebookPhotoPrivEveryone { get; set; }

        [Outlet]
        NSButton rbFacebookPhotoPrivFoF { get; set; }

        [Outlet]
        NSButton rbFacebookPhotoPrivSelf { get; set; }

        /// <summary>
        /// The three Picasa outlets are NSButtonCell, not NSButton. AwakeFromNib disables them when
        /// isPhotoOrVideo is false, and WindowLoad sets each from its own column.
        /// </summary>
        [Outlet]
        NSButtonCell rbPicasaAlbumIsPrivate { get; set; }

        [Outlet]
        NSButtonCell rbPicasaAlbumIsPublic { get; set; }

        [Outlet]
        NSButtonCell rbPicasaAlbumIsUnlisted { get; set; }

        /// <summary>
        /// The three SmugMug radio buttons are kept exclusive by calling uncheckAllRadioButton
        /// before one is turned on, both in WindowLoad and in the three rbSmugMug actions.
        /// </summary>
        [Outlet]
        NSButton rbSmugMugAlbumIsPrivate { get; set; }

        [Outlet]
        NSButton rbSmugMugAlbumIsPublic { get; set; }

        [Outlet]
        NSButton rbSmugMugAlbumIsUnlisted { get; set; }

        [Outlet]
        NSView skydriveview { get; set; }

        [Outlet]
        NSView smugmugview { get; set; }

        /// <summary>
        /// AwakeFromNib sets its selected identifier to "Flickr" so the highlighted item matches
        /// the one view left visible.
        /// </summary>
        [Outlet]
        NSToolbar toolbar { get; set; }

        /// <summary>
        /// The six text fields are copied from and to the matching lVisibility text columns. In
        /// btnSave_Click each value passes through escapeSql before it is quoted.
        /// </summary>
        [Outlet]
        NSTextField txtbxFlickrAlbumDesc { get; set; }

        [Outlet]
        NSTextField txtbxFlickrPhotoDescText { get; set; }

        [Outlet]
        NSTextField txtbxFlickrPhotoTagText { get; set; }

        [Outlet]
        NSTextField txtbxGdriveAlbumDesc { get; set; }

        [Outlet]
        NSTextField txtbxPbucketPhotoDesc { get; set; }

        [Outlet]
        NSTextField txtbxSkydriveAlbumDesc { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Closes through the base controller and then the window itself, and clears Running last,
        /// so a poller sees false only after both close calls have returned.
        /// </summary>
        public override void Close()
        {
            base.Close();
            this.Window.Close();

            //PBM_1104
            this.Running = false;
        }
        /// <summary>
        /// The order matters here. Views are added before they are hidden, defaults are set before
        /// WindowLoad can overwrite them, and the click handlers are attached after WindowLoad.
        /// Attaching them last means the states WindowLoad sets do not pass through the handlers.
        /// </summary>
        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
            // Closing by the window's title-bar button goes through Close first, so Running also
            // turns false on that path. Returning true lets the window close.
            Window.WindowShouldClose += sender => {
                Close ();
                return true;
            };
            // Keeps the window at the frame in the nib instead of offsetting it from other
            // windows.
            this.ShouldCascadeWindows = false;

            // parentview must hold all seven views before makeInvisibleAll and the tab actions
            // hide and show them.
            parentview.AddSubview (cstnview);
            parentview.AddSubview (picasaview);
            parentview.AddSubview (smugmugview);
            parentview.AddSubview (skydriveview);
            parentview.AddSubview (facebookview);
            parentview.AddSubview (googledriveview);
            parentview.AddSubview (photobucketview);

            //all are invisible
            makeInvisibleAll();
            //make cstnview visible because selected tab is Flickr
            makeVisible (cstnview);

            // Must match the visible cstnview. If either is changed alone, the highlighted toolbar
            // item and the shown view disagree.
            toolbar.SelectedItemIdentifier = "Flickr";
            // Clears the SmugMug group and selects Private, so an item with no stored row, or a
            // row that fails to parse before the SmugMug step, opens with Private selected.
            uncheckAllRadioButton ();
            rbSmugMugAlbumIsPrivate.State = NSCellStateValue.On;

            // Runs after the SmugMug default, so a stored row replaces it. Any exception inside is
            // caught and logged there, so AwakeFromNib still attaches the handlers below.
            WindowLoad();

            //============================flickr radio button
            aleevery.Activated += (sender, e) => {
                // Each handler turns its own button on and the other three off. Clicking any
                // button in the album group leaves exactly one of the four on; btnSave_Click
                // relies on that.
                aleevery.State = NSCellStateValue.On;
                alAF.State = NSCellStateValue.Off;
                alff.State = NSCellStateValue.Off;
                alSF.State = NSCellStateValue.Off;
            };

            alAF.Activated += (sender, e) => {
                aleevery.State = NSCellStateValue.Off;
                alAF.State = NSCellStateValue.On;
                alff.State = NSCellStateValue.Off;
                alSF.State = NSCellStateValue.Off;
            };

            alff.Activated += (sender, e) => {
                aleevery.State = NSCellStateValue.Off;
                alAF.State = NSCellStateValue.Off;
                alff.State = NSCellStateValue.On;
                alSF.State = NSCellStateValue.Off;
            };

            alSF.Activated += (sender, e) => {
                aleevery.State = NSCellStateValue.Off;
                alAF.State = NSCellStateValue.Off;
                alff.State = NSCellStateValue.Off;
                alSF.State = NSCellStateValue.On;
            };

            // The photo group repeats the album pattern, so exactly one of phevery, phAF, phff and
            // phSF stays on after any click.
            phevery.Activated += (sender, e) => {
                phevery.State = NSCellStateValue.On;
                phAF.State = NSCellStateValue.Off;
                phff.State = NSCellStateValue.Off;
                phSF.State = NSCellStateValue.Off;
            };

            phAF.Activated += (sender, e) => {
                phevery.State = NSCellStateValue.Off;
                phAF.State = NSCellStateValue.On;
                phff.State = NSCellStateValue.Off;
                phSF.State = NSCellStateValue.Off;
            };

            phff.Activated += (sender, e) => {
                phevery.State = NSCellStateValue.Off;
                phAF.State = NSCellStateValue.Off;
                phff.State = NSCellStateValue.On;
                phSF.State = NSCellStateValue.Off;
            };

            phSF.Activated += (sender, e) => {
                phevery.State = NSCellStateValue.Off;
                phAF.State = NSCellStateValue.Off;
                phff.State = NSCellStateValue.Off;
                phSF.State = NSCellStateValue.On;
            };
            //============================
            if (!(isPhotoOrVideo))
            {
                // Only the cells are disabled; their states stay as WindowLoad set them, and
                // btnSave_Click still saves those states.
                rbPicasaAlbumIsPublic.Enabled = false;
                rbPicasaAlbumIsPrivate.Enabled = false;
                rbPicasaAlbumIsUnlisted.Enabled = false;
            }
        }
        /// <summary>
        /// Turns off all three SmugMug radio buttons. Callers then turn exactly one back on, which
        /// keeps the group to a single choice.
        /// </summary>
        void uncheckAllRadioButton()
        {
            rbSmugMugAlbumIsPublic.State = NSCellStateValue.Off;
            rbSmugMugAlbumIsPrivate.State = NSCellStateValue.Off;
            rbSmugMugAlbumIsUnlisted.State = NSCellStateValue.Off;
        }
        /// <summary>
        /// Reads the newest lVisibility row for pathT.lPathPhotoId and copies each column into its
        /// control. With no row, only the heading changes and the controls keep the defaults from
        /// AwakeFromNib.
        /// </summary>
        public void WindowLoad()
        {
            try
            {
                // Runs before the query, so the heading shows the path even if the row then fails
                // to read.
                this.lblHeading.StringValue = pathT.fullPath;
                // "order by lVisibilityId desc limit 1" picks the highest id. btnSave_Click
                // deletes older rows for the key before inserting, so normally there is one row at
                // most.
                System.Data.DataSet dsT = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId ='" + pathT.lPathPhotoId + "' order by lVisibilityId desc limit 1");
                // Zero rows skips every control update below, leaving the AwakeFromNib defaults in
                // place.
                if (dsT.Tables[0].Rows.Count != 0)
                {
                    System.Data.DataRow dt = dsT.Tables[0].Rows[0];
                    // ToString on a DBNull column gives an empty string, so a null text column
                    // clears its field rather than throwing.
                    this.txtbxFlickrPhotoTagText.StringValue = dt["flickrPhotoTagText"].ToString();

                    this.txtbxFlickrPhotoDescText.StringValue = dt["flickrPhotoDescText"].ToString();

                    this.txtbxFlickrPhotoTagText.StringValue = dt["flickrPhotoTagText"].ToString();

                    this.txtbxFlickrAlbumDesc.StringValue = dt["flickrAlbumDesc"].ToString();

                    this.txtbxFlickrAlbumDesc.StringValue = dt["flickrAlbumDesc"].ToString();

                    this.txtbxSkydriveAlbumDesc.StringValue = dt["skydriveAlbumDesc"].ToString();

                    this.txtbxGdriveAlbumDesc.StringValue = dt["gdriveAlbumDesc"].ToString();

                    this.txtbxPbucketPhotoDesc.StringValue = dt["pbucketPhotoDesc"].ToString();

                    // Convert.ToBoolean on a string accepts only "True" or "False", in any case,
                    // with surrounding spaces allowed. Any other text, such as "1" or an empty
                    // string from DBNull, throws FormatException. The catch at the end logs it,
                    // and every control after the failing column keeps its earlier state.
                    rbPicasaAlbumIsPublicB = Convert.ToBoolean(dt["picasaAlbumIsPublic"].ToString());
                    if (rbPicasaAlbumIsPublicB)
                    {
                        rbPicasaAlbumIsPublic.State = NSCellStateValue.On;
                    }
                    else
                    {
                        rbPicasaAlbumIsPublic.State = NSCellStateValue.Off;
                    }

                    rbPicasaAlbumIsUnlistedB = Convert.ToBoolean(dt["picasaAlbumIsUnlisted"].ToString());
                    if (rbPicasaAlbumIsUnlistedB)
                    {
                        rbPicasaAlbumIsUnlisted.State = NSCellStateValue.On;
                    }
                    else
                    {
                        rbPicasaAlbumIsUnlisted.State = NSCellStateValue.Off;
                    }

                    // Upper-casing and comparing to "TRUE" gives a bool, so Convert.ToBoolean here
                    // cannot throw, unlike the other columns. For example, "true" becomes "TRUE"
                    // and selects Public; any other text falls through to the searchable check.
                    if (Convert.ToBoolean(dt["smugmugAlbumIsPublic"].ToString().ToUpper() == "TRUE"))
                    {
                        uncheckAllRadioButton();
                        rbSmugMugAlbumIsPublic.State = NSCellStateValue.On;
                    }
                    else if (Convert.ToBoolean(dt["smugmugAlbumIsSearchable"].ToString().ToUpper() == "TRUE"))
                    {
                        uncheckAllRadioButton();
                        rbSmugMugAlbumIsUnlisted.State = NSCellStateValue.On;
                    }
                    else
                    {
                        uncheckAllRadioButton();
                        rbSmugMugAlbumIsPrivate.State = NSCellStateValue.On;
                    }

                    //facebook settings start
                    rbFacebookAlbumPrivEveryoneB = Convert.ToBoolean(dt["facebookAlbumPrivEveryone"].ToString());
                    // Each Facebook button follows its own column independently; nothing here
                    // forces the album or photo buttons to a single choice.
                    if (rbFacebookAlbumPrivEveryoneB == true)
                    {
                        rbFacebookAlbumPrivEveryone.State = NSCellStateValue.On;
                    }
                    else
                    {
                        rbFacebookAlbumPrivEveryone.State = NSCellStateValue.Off;
                    }

                    rbFacebookAlbumPrivFoFB = Convert.ToBoolean(dt["facebookAlbumPrivFoF"].ToString());
                    if (rbFacebookAlbumPrivFoFB == true)
                    {
                        rbFacebookAlbumPrivFoF.State = NSCellStateValue.On;
                    }
                    else
                    {
                        rbFacebookAlbumPrivFoF.State = NSCellStateValue.Off;
                    }

                    rbFacebookAlbumPrivAllFB = Convert.ToBoolean(dt["facebookAlbumPrivAllF"].ToString());
                    if (rbFacebookAlbumPrivAllFB == true)
                    {
                        rbFacebookAlbumPrivAllF.State = NSCellStateValue.On;
                    }
                    else
                    {
                        rbFacebookAlbumPrivAllF.State = NSCellStateValue.Off;
                    }

                    rbFacebookPhotoPrivEveryoneB = Convert.ToBoolean(dt["facebookPhotoPrivEveryone"].ToString());
                    if (rbFacebookPhotoPrivEveryoneB == true)
                    {
                        rbFacebookPhotoPrivEveryone.State = NSCellStateValue.On;
                    }
                    else
                    {
                        rbFacebookPhotoPrivEveryone.State = NSCellStateValue.Off;
                    }

                    rbFacebookPhotoPrivFoFB = Convert.ToBoolean(dt["facebookPhotoPrivFoF"].ToString());
                    if (rbFacebookPhotoPrivFoFB == true)
                    {
                        rbFacebookPhotoPrivFoF.State = NSCellStateValue.On;
                    }
                    else
                    {
                        rbFacebookPhotoPrivFoF.State = NSCellStateValue.Off;
                    }

                    rbFacebookPhotoPrivAllFB = Convert.ToBoolean(dt["facebookPhotoPrivAllF"].ToString());
                    if (rbFacebookPhotoPrivAllFB == true)
                    {
                        rbFacebookPhotoPrivAllF.State = NSCellStateValue.On;
                    }
                    else
                    {
                        rbFacebookPhotoPrivAllF.State = NSCellStateValue.Off;
                    }
                    //facebook settings stop

                    //picasa
                    rbPicasaAlbumIsPrivateB = Convert.ToBoolean(dt["picasaAlbumIsPrivate"].ToString());
                    if (rbPicasaAlbumIsPrivateB == true)
                    {
                        rbPicasaAlbumIsPrivate.State = NSCellStateValue.On;
                    }
                    else
                    {
                        rbPicasaAlbumIsPrivate.State = NSCellStateValue.Off;
                    }
                    //smugmug
                    chkbxSmugmugAlbumIsProtectedB = Convert.ToBoolean(dt["smugmugAlbumIsProtected"].ToString());
                    // This checkbox mirrors the same column that btnSave_Click derives from the
                    // Private radio button, so on load it reflects the stored choice.
                    if (chkbxSmugmugAlbumIsProtectedB == true)
                    {
                        chkbxSmugmugAlbumIsProtected.State = NSCellStateValue.On;
                    }
                    else
                    {
                        chkbxSmugmugAlbumIsProtected.State = NSCellStateValue.Off;
                    }
                    //Facebook settings
                    rbFacebookAlbumPrivSelfB = Convert.ToBoolean(dt["facebookAlbumPrivSelf"].ToString());
                    if (rbFacebookAlbumPrivSelfB == true)
                    {
                        rbFacebookAlbumPrivSelf.State = NSCellStateValue.On;
                    }
                    else
                    {
                        rbFacebookAlbumPrivSelf.State = NSCellStateValue.Off;
                    }

                    rbFacebookPhotoPrivSelfB = Convert.ToBoolean(dt["facebookPhotoPrivSelf"].ToString());
                    if (rbFacebookPhotoPrivSelfB == true)
                    {
                        rbFacebookPhotoPrivSelf.State = NSCellStateValue.On;
                    }
                    else
                    {
                        rbFacebookPhotoPrivSelf.State = NSCellStateValue.Off;
                    }
                    //flickr: Self is on when none of public, friend and family is stored
                    aleevery.State = utilityFn.convertBoolToNscellState(Convert.ToBoolean(dt["flickrAlbumIsPublic"].ToString()));
                    // utilityFn.convertBoolToNscellState turns each parsed flag into a button
                    // state; the album group is filled from flickrAlbumIsPublic,
                    // flickrAlbumIsFriend and flickrAlbumIsFamily.
                    alAF.State = utilityFn.convertBoolToNscellState(Convert.ToBoolean(dt["flickrAlbumIsFriend"].ToString()));
                    alff.State = utilityFn.convertBoolToNscellState(Convert.ToBoolean(dt["flickrAlbumIsFamily"].ToString()));
                    // Reads the three states just set. For example, a row with public, friend and
                    // family all 0 leaves those three off and turns alSF on; if a row had two
                    // flags at 1, two buttons would show on with alSF off.
                    alSF.State = utilityFn.convertBoolToNscellState(aleevery.State == NSCellStateValue.Off && alAF.State == NSCellStateValue.Off && alff.State == NSCellStateValue.Off);
                    phevery.State = utilityFn.convertBoolToNscellState(Convert.ToBoolean(dt["flickrPhotoIsPublic"].ToString()));
                    phAF.State = utilityFn.convertBoolToNscellState(Convert.ToBoolean(dt["flickrPhotoIsFriend"].ToString()));
                    phff.State = utilityFn.convertBoolToNscellState(Convert.ToBoolean(dt["flickrPhotoIsFamily"].ToString()));
                    phSF.State = utilityFn.convertBoolToNscellState(phevery.State == NSCellStateValue.Off && phAF.State == NSCellStateValue.Off && phff.State == NSCellStateValue.Off);
                }
                pbmSqliteHelper.scalarQuery("select uploadInFolder from lUploadInFolder where lPathPhotoId = " + pathT.lPathPhotoId.ToString());
            }
            catch (Exception ex)
            {
                // Logs the full exception to the console and returns; the window stays open with
                // whatever controls were set before the failure.
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Hides all seven service views. Every tab action calls this before makeVisible, so
        /// exactly one view shows afterwards.
        /// </summary>
        public void makeInvisibleAll()
        {
            cstnview.Hidden = true;
            picasaview.Hidden = true;
            smugmugview.Hidden = true;
            skydriveview.Hidden = true;
            facebookview.Hidden = true;
            googledriveview.Hidden = true;
            photobucketview.Hidden = true;
        }

        /// <summary>
        /// Only unhides the given view; on its own it would leave any other visible view showing.
        /// </summary>
        public void makeVisible(NSView nv)
        {
            nv.Hidden = false;
        }
        /// <summary>
        /// Returns false, after showing an alert, when the album privacy is Everyone, Friends of
        /// Friends or All Friends while photo privacy is Self. btnSave_Click stops on false, before
        /// anything is deleted.
        /// </summary>
        private bool facebookValidationPassed()
        {
            try
            {
                // For example, album All Friends on with photo Self on fails. Album Self with
                // photo Self passes, and so does any album choice with a photo privacy other than
                // Self.
                if (rbFacebookAlbumPrivEveryone.State == NSCellStateValue.On || rbFacebookAlbumPrivFoF.State == NSCellStateValue.On || rbFacebookAlbumPrivAllF.State == NSCellStateValue.On)
                {
                    if (rbFacebookPhotoPrivSelf.State == NSCellStateValue.On)
                    {

                        // RunModal blocks until OK is pressed. The stored row stays as it was,
                        // because the delete in btnSave_Click comes after this check.
                        NSAlert.WithMessage("Facebook Ambiguous Selection : You can't select Album privacy as 'Everyone' or 'Friends of Friends' or 'All Friends' and Photo privacy as 'Self'. Settings not saved.", "OK", "", "", "").RunModal();
                        return false;
                    }
                }
                return true;
            }
            catch(Exception ex)
            {
                // An exception also counts as failed validation. The alert appears only when
                // staticGlobalConst1.exceptionFlag is set, and the console log only when
                // logInfoWarnError is set, so with both off the save stops with no visible
                // message.
                if(staticGlobalConst1.exceptionFlag)
                {
                NSAlert.WithMessage(ex.ToString(), "OK", "", "", "").RunModal();
                }
                if (staticGlobalConst1.logInfoWarnError)
                {
                    Console.WriteLine(ex.ToString());
                }
                return false;
            }
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal. For example,
        /// it's becomes it''s, and null is returned unchanged.
        /// </summary>
        static string escapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Disposes and clears only the outlets that are set, so a repeated call does nothing for
        /// fields already null. After it runs, any method that touches an outlet would throw
        /// NullReferenceException.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (alAF != null) { alAF.Dispose(); alAF = null; }
            if (aleevery != null) { aleevery.Dispose(); aleevery = null; }
            if (alff != null) { alff.Dispose(); alff = null; }
            if (alSF != null) { alSF.Dispose(); alSF = null; }
            if (chkbxSmugmugAlbumIsProtected != null) { chkbxSmugmugAlbumIsProtected.Dispose(); chkbxSmugmugAlbumIsProtected = null; }
            if (chkbxSmugmugAlbumIsPublic != null) { chkbxSmugmugAlbumIsPublic.Dispose(); chkbxSmugmugAlbumIsPublic = null; }
            if (chkbxSmugmugAlbumIsSearchable != null) { chkbxSmugmugAlbumIsSearchable.Dispose(); chkbxSmugmugAlbumIsSearchable = null; }
            if (cstnview != null) { cstnview.Dispose(); cstnview = null; }
            if (facebookview != null) { facebookview.Dispose(); facebookview = null; }
            if (googledriveview != null) { googledriveview.Dispose(); googledriveview = null; }
            if (lblHeading != null) { lblHeading.Dispose(); lblHeading = null; }
            if (parentview != null) { parentview.Dispose(); parentview = null; }
            if (phAF != null) { phAF.Dispose(); phAF = null; }
            if (phevery != null) { phevery.Dispose(); phevery = null; }
            if (phff != null) { phff.Dispose(); phff = null; }
            if (photobucketview != null) { photobucketview.Dispose(); photobucketview = null; }
            if (phSF != null) { phSF.Dispose(); phSF = null; }
            if (picasaview != null) { picasaview.Dispose(); picasaview = null; }
            if (rbFacebookAlbumPrivAllF != null) { rbFacebookAlbumPrivAllF.Dispose(); rbFacebookAlbumPrivAllF = null; }
            if (rbFacebookAlbumPrivEveryone != null) { rbFacebookAlbumPrivEveryone.Dispose(); rbFacebookAlbumPrivEveryone = null; }
            if (rbFacebookAlbumPrivFoF != null) { rbFacebookAlbumPrivFoF.Dispose(); rbFacebookAlbumPrivFoF = null; }
            if (rbFacebookAlbumPrivSelf != null) { rbFacebookAlbumPrivSelf.Dispose(); rbFacebookAlbumPrivSelf = null; }
            if (rbFacebookPhotoPrivAllF != null) { rbFacebookPhotoPrivAllF.Dispose(); rbFacebookPhotoPrivAllF = null; }
            if (rbFacebookPhotoPrivEveryone != null) { rbFacebookPhotoPrivEveryone.Dispose(); rbFacebookPhotoPrivEveryone = null; }
            if (rbFacebookPhotoPrivFoF != null) { rbFacebookPhotoPrivFoF.Dispose(); rbFacebookPhotoPrivFoF = null; }
            if (rbFacebookPhotoPrivSelf != null) { rbFacebookPhotoPrivSelf.Dispose(); rbFacebookPhotoPrivSelf = null; }
            if (rbPicasaAlbumIsPrivate != null) { rbPicasaAlbumIsPrivate.Dispose(); rbPicasaAlbumIsPrivate = null; }
            if (rbPicasaAlbumIsPublic != null) { rbPicasaAlbumIsPublic.Dispose(); rbPicasaAlbumIsPublic = null; }
            if (rbPicasaAlbumIsUnlisted != null) { rbPicasaAlbumIsUnlisted.Dispose(); rbPicasaAlbumIsUnlisted = null; }
            if (rbSmugMugAlbumIsPrivate != null) { rbSmugMugAlbumIsPrivate.Dispose(); rbSmugMugAlbumIsPrivate = null; }
            if (rbSmugMugAlbumIsPublic != null) { rbSmugMugAlbumIsPublic.Dispose(); rbSmugMugAlbumIsPublic = null; }
            if (rbSmugMugAlbumIsUnlisted != null) { rbSmugMugAlbumIsUnlisted.Dispose(); rbSmugMugAlbumIsUnlisted = null; }
            if (skydriveview != null) { skydriveview.Dispose(); skydriveview = null; }
            if (smugmugview != null) { smugmugview.Dispose(); smugmugview = null; }
            if (toolbar != null) { toolbar.Dispose(); toolbar = null; }
            if (txtbxFlickrAlbumDesc != null) { txtbxFlickrAlbumDesc.Dispose(); txtbxFlickrAlbumDesc = null; }
            if (txtbxFlickrPhotoDescText != null) { txtbxFlickrPhotoDescText.Dispose(); txtbxFlickrPhotoDescText = null; }
            if (txtbxFlickrPhotoTagText != null) { txtbxFlickrPhotoTagText.Dispose(); txtbxFlickrPhotoTagText = null; }
            if (txtbxGdriveAlbumDesc != null) { txtbxGdriveAlbumDesc.Dispose(); txtbxGdriveAlbumDesc = null; }
            if (txtbxPbucketPhotoDesc != null) { txtbxPbucketPhotoDesc.Dispose(); txtbxPbucketPhotoDesc = null; }
            if (txtbxSkydriveAlbumDesc != null) { txtbxSkydriveAlbumDesc.Dispose(); txtbxSkydriveAlbumDesc = null; }
            if (picasaTabT != null) { picasaTabT.Dispose(); picasaTabT = null; }
        }
        #endregion
        /// <summary>
        /// Only the ELITE branch saves. It validates, deletes the old row, reads every control and
        /// inserts one new row, then falls through to the close at the end. Every other subscriber
        /// type gets an upgrade prompt and returns with the window still open.
        /// </summary>
        [Action ("btnSave_Click:")]
        void btnSave_Click (Foundation.NSObject sender) {
            if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
            {
                // Returning here skips both the delete and the close, so the user can correct the
                // Facebook choice in the same window.
                if (facebookValidationPassed() == false)
                {
                    return;
                }
                // Removes every earlier row for this lPathPhotoId, so the insert below leaves a
                // single row for WindowLoad to read.
                pbmSqliteHelper.insertDeleteUpdateQuery("delete from lVisibility where lPathPhotoId = '" + pathT.lPathPhotoId + "'");

                // The title and UploadInFolder strings are never assigned from a control in this
                // method, so they go into the insert as empty quoted text.
                string flickrPhotoTagText = "";
                string flickrPhotoDescText = "";
                string flickrAlbumTitle = "";
                string flickrAlbumDesc = "";
                string picasaAlbumTitle = "";
                string skydriveAlbumDesc = "";
                string gdriveAlbumDesc = "";
                string pbucketPhotoDesc = "";
                string flickrUploadInFolder = "";
                string picasaUploadInFolder = "";
                string smugmugUploadInFolder = "";
                string skydriveUploadInFolder = "";
                string facebookUploadInFolder = "";
                string gdriveUploadInFolder = "";
                string pbucketUploadInFolder = "";

                bool picasaAlbumIsPublic = false;
                bool picasaAlbumIsUnlisted = false;
                bool picasaAlbumIsPrivate = false;
                bool smugmugAlbumIsPublic = false;
                bool smugmugAlbumIsProtected = false;
                bool smugmugAlbumIsSearchable = false;
                bool flickrPhotoIsPublic = false;
                bool flickrPhotoIsFamily = false;
                bool flickrPhotoIsFriend = false;
                bool facebookAlbumPrivEveryone = false;
                bool facebookAlbumPrivFoF = false;
                bool facebookAlbumPrivAllF = false;
                bool facebookAlbumPrivSelf = false;
                bool facebookPhotoPrivEveryone = false;
                bool facebookPhotoPrivFoF = false;
                bool facebookPhotoPrivAllF = false;
                bool facebookPhotoPrivSelf = true;
                bool flickrAlbumIsPublicbit = false;
                bool flickrAlbumIsFamilybit = false;
                bool flickrAlbumIsFriendbit = false;


                flickrPhotoTagText = txtbxFlickrPhotoTagText.StringValue;
                flickrPhotoDescText = txtbxFlickrPhotoDescText.StringValue;
                flickrPhotoTagText = txtbxFlickrPhotoTagText.StringValue;
                flickrAlbumDesc = txtbxFlickrAlbumDesc.StringValue;
                flickrAlbumDesc = txtbxFlickrAlbumDesc.StringValue;
                skydriveAlbumDesc = txtbxSkydriveAlbumDesc.StringValue;
                gdriveAlbumDesc = txtbxGdriveAlbumDesc.StringValue;
                pbucketPhotoDesc = txtbxPbucketPhotoDesc.StringValue;

                // Flickr buttons: Everyone sets public, AF friend, ff family; Self sets none.
                flickrAlbumIsPublicbit = aleevery.State == NSCellStateValue.On;
                flickrAlbumIsFriendbit = alAF.State == NSCellStateValue.On;
                flickrAlbumIsFamilybit = alff.State == NSCellStateValue.On;
                flickrPhotoIsPublic = phevery.State == NSCellStateValue.On;
                flickrPhotoIsFriend = phAF.State == NSCellStateValue.On;
                flickrPhotoIsFamily = phff.State == NSCellStateValue.On;

                // Each Picasa cell maps straight to its flag, so disabled cells still save the
                // state WindowLoad gave them.
                if (rbPicasaAlbumIsPublic.State == NSCellStateValue.On)
                {
                    picasaAlbumIsPublic = true;
                }
                else
                {
                    picasaAlbumIsPublic = false;
                }
                if (rbPicasaAlbumIsUnlisted.State == NSCellStateValue.On)
                {
                    picasaAlbumIsUnlisted = true;
                }
                else
                {
                    picasaAlbumIsUnlisted = false;
                }
                // Public maps to smugmugAlbumIsPublic, Private to smugmugAlbumIsProtected, and
                // anything else (Unlisted) to smugmugAlbumIsSearchable. Exactly one of the three
                // becomes true. WindowLoad reverses this: a searchable row selects Unlisted, and a
                // row with neither public nor searchable selects Private.
                if (rbSmugMugAlbumIsPublic.State == NSCellStateValue.On)
                {
                    smugmugAlbumIsPublic = true;
                }
                else
                    if (rbSmugMugAlbumIsPrivate.State == NSCellStateValue.On)
                    {
                        smugmugAlbumIsProtected = true;
                    }
                    else
                    {
                        smugmugAlbumIsSearchable = true;
                    }

                // The Facebook flags are copied one to one from their buttons; validation has
                // already rejected the one mix it covers.
                if (rbFacebookAlbumPrivEveryone.State == NSCellStateValue.On)
                {
                    facebookAlbumPrivEveryone = true;
                }
                else
                {
                    facebookAlbumPrivEveryone = false;
                }

                if (rbFacebookAlbumPrivFoF.State == NSCellStateValue.On)
                {
                    facebookAlbumPrivFoF = true;
                }
                else
                {
                    facebookAlbumPrivFoF = false;
                }

                if (rbFacebookAlbumPrivAllF.State == NSCellStateValue.On)
                {
                    facebookAlbumPrivAllF = true;
                }
                else
                {
                    facebookAlbumPrivAllF = false;
                }

                if (rbFacebookPhotoPrivEveryone.State == NSCellStateValue.On)
                {
                    facebookPhotoPrivEveryone = true;
                }
                else
                {
                    facebookPhotoPrivEveryone = false;
                }

                if (rbFacebookPhotoPrivFoF.State == NSCellStateValue.On)
                {
                    facebookPhotoPrivFoF = true;
                }
                else
                {
                    facebookPhotoPrivFoF = false;
                }

                if (rbFacebookPhotoPrivAllF.State == NSCellStateValue.On)
                {
                    facebookPhotoPrivAllF = true;
                }
                else
                {
                    facebookPhotoPrivAllF = false;
                }

                if (rbPicasaAlbumIsPrivate.State == NSCellStateValue.On)
                {
                    picasaAlbumIsPrivate = true;
                }
                else
                {
                    picasaAlbumIsPrivate = false;
                }

                if (rbFacebookAlbumPrivSelf.State == NSCellStateValue.On)
                {
                    facebookAlbumPrivSelf = true;
                }
                else
                {
                    facebookAlbumPrivSelf = false;
                }

                // Both branches assign, so the true given at the declaration never reaches the
                // insert.
                if (rbFacebookPhotoPrivSelf.State == NSCellStateValue.On)
                {
                    facebookPhotoPrivSelf = true;
                }
                else
                {
                    facebookPhotoPrivSelf = false;
                }


                // Each flag goes in as Convert.ToInt32 (true is 1, false is 0) wrapped in quotes,
                // such as '1'. The column list and the values must stay in the same order, 36 of
                // each, because pairing is by position only. lPathPhotoId and the empty title and
                // folder strings are joined in without escapeSql.
                pbmSqliteHelper.insertDeleteUpdateQuery(@"insert into lVisibility (lPathPhotoId,flickrPhotoTagText,flickrPhotoDescText,flickrPhotoIsPublic,flickrPhotoIsFamily,flickrPhotoIsFriend,
                flickrUploadInFolder, flickrAlbumTitle, flickrAlbumDesc,picasaAlbumTitle,picasaAlbumIsPublic, picasaAlbumIsUnlisted, picasaAlbumIsPrivate, picasaUploadInFolder,
				smugmugAlbumIsPublic, smugmugAlbumIsProtected, smugmugAlbumIsSearchable, smugmugUploadInFolder, skydriveAlbumDesc, skydriveUploadInFolder, facebookAlbumPrivEveryone,
				facebookAlbumPrivFoF,facebookAlbumPrivAllF,  facebookAlbumPrivSelf, facebookPhotoPrivEveryone, facebookPhotoPrivFoF, facebookPhotoPrivAllF,	facebookPhotoPrivSelf,
				facebookUploadInFolder,	gdriveAlbumDesc, gdriveUploadInFolder, pbucketPhotoDesc, pbucketUploadInFolder,flickrAlbumIsPublic,flickrAlbumIsFamily,flickrAlbumIsFriend	) values ('" +
                pathT.lPathPhotoId + "','" + escapeSql(flickrPhotoTagText) + "','" + escapeSql(flickrPhotoDescText) +
                "','" + Convert.ToInt32(flickrPhotoIsPublic) + "','" + Convert.ToInt32(flickrPhotoIsFamily) + "','" + Convert.ToInt32(flickrPhotoIsFriend) + "','" +
                flickrUploadInFolder + "','" + flickrAlbumTitle + "','" + escapeSql(flickrAlbumDesc) + "','" + picasaAlbumTitle + "','" +
                Convert.ToInt32(picasaAlbumIsPublic) + "','" + Convert.ToInt32(picasaAlbumIsUnlisted) + "','" + Convert.ToInt32(picasaAlbumIsPrivate) + "','" + picasaUploadInFolder + "','" +
                Convert.ToInt32(smugmugAlbumIsPublic) + "','" + Convert.ToInt32(smugmugAlbumIsProtected) + "','" + Convert.ToInt32(smugmugAlbumIsSearchable) + "','" + smugmugUploadInFolder + "','" +
                escapeSql(skydriveAlbumDesc) + "','" + skydriveUploadInFolder + "','" + Convert.ToInt32(facebookAlbumPrivEveryone) + "','" + Convert.ToInt32(facebookAlbumPrivFoF) +
                "','" + Convert.ToInt32(facebookAlbumPrivAllF) + "','" + Convert.ToInt32(facebookAlbumPrivSelf) + "','" + Convert.ToInt32(facebookPhotoPrivEveryone) + "','" + Convert.ToInt32(facebookPhotoPrivFoF) +
                "','" + Convert.ToInt32(facebookPhotoPrivAllF) + "','" + Convert.ToInt32(facebookPhotoPrivSelf) + "','" + facebookUploadInFolder + "','" + escapeSql(gdriveAlbumDesc) + "','" + gdriveUploadInFolder + "','" + escapeSql(pbucketPhotoDesc) + "','" + pbucketUploadInFolder + "','" + Convert.ToInt32(flickrAlbumIsPublicbit) + "','" + Convert.ToInt32(flickrAlbumIsFamilybit) + "','" + Convert.ToInt32(flickrAlbumIsFriendbit) + @"')");
            }
            else
            {
                // Alert buttons return 1000 for the first added and 1001 for the second, so
                // subtracting 1000 maps Yes to 0 and No to 1.
                bool upgradeT = false;
                if (staticGlobalConst1.pbmUserObj.subscriberTypeObj != pbmUser.subscriberType.ELITE)
                {
                    NSAlert alert = new NSAlert ();
                    alert.AddButton("Yes");
                    alert.AddButton("No");
                    alert.MessageText = "This is Elite Plan feature. Would you like to Upgrade?";
                    // For example, pressing No returns 1001, result becomes 1, and upgradeT stays
                    // false.
                    int result = (int)alert.RunModal() - 1000;
                    if (result == 0)
                    {
                        Console.WriteLine("YES");
                        upgradeT = true;
                    }
                    else if (result == 1)
                    {
                        Console.WriteLine("No");
                        upgradeT=false;
                    }
                    // On Yes, the upgrade address with pbmAffiliateCode appended is passed to
                    // Process.Start. Both answers then return without closing the window or
                    // saving.
                    if (upgradeT == true)
                    {
                        System.Diagnostics.Process.Start("http://www.photobackup.example/loginuser/" + staticGlobalConst1.pbmUserObj.pbmAffiliateCode);

                    }
                    return;
                }
            }
            // Reached only after a successful ELITE save, since every other path returns earlier.
            // Close then also sets Running to false.
            InvokeOnMainThread(delegate
            {
                this.Close();
            });
        }
        /// <summary>
        /// The seven tab actions each hide all views and then show one, so the visible view always
        /// matches the last toolbar item clicked.
        /// </summary>
        [Action ("FacebookTab:")]
        void FacebookTab (Foundation.NSObject sender) {
            makeInvisibleAll();
            makeVisible(facebookview);
        }
        [Action ("FlickrTab:")]
        void FlickrTab (Foundation.NSObject sender) {
            makeInvisibleAll();
            makeVisible(cstnview);
        }
        [Action ("GoogleDriveTab:")]
        void GoogleDriveTab (Foundation.NSObject sender) {
            makeInvisibleAll();
            makeVisible(googledriveview);
        }
        [Action ("PhotobucketTab:")]
        void PhotobucketTab (Foundation.NSObject sender) {
            makeInvisibleAll();
            makeVisible(photobucketview);
        }
        [Action ("PicasaTab:")]
        void PicasaTab (Foundation.NSObject sender) {
            makeInvisibleAll();
            makeVisible(picasaview);
        }
        /// <summary>
        /// The three SmugMug actions clear the group before turning one on, which gives radio
        /// behaviour even if the nib does not group them.
        /// </summary>
        [Action ("rbSmugMugAlbumIsPrivateAction:")]
        void rbSmugMugAlbumIsPrivateAction (Foundation.NSObject sender) {
            uncheckAllRadioButton();
            rbSmugMugAlbumIsPrivate.State = NSCellStateValue.On;
        }
        [Action ("rbSmugMugAlbumIsPublicAction:")]
        void rbSmugMugAlbumIsPublicAction (Foundation.NSObject sender) {
            uncheckAllRadioButton();
            rbSmugMugAlbumIsPublic.State = NSCellStateValue.On;
        }
        [Action ("rbSmugMugAlbumIsUnlistedAction:")]
        void rbSmugMugAlbumIsUnlistedAction (Foundation.NSObject sender) {
            uncheckAllRadioButton();
            rbSmugMugAlbumIsUnlisted.State = NSCellStateValue.On;
        }
        [Action ("SkydriveTab:")]
        void SkydriveTab (Foundation.NSObject sender) {
            makeInvisibleAll();
            makeVisible(skydriveview);
        }
        /// <summary>
        /// Shows smugmugview, whose radio buttons already hold the state from WindowLoad or the
        /// last click.
        /// </summary>
        [Action ("SmugMugTab:")]
        void SmugMugTab (Foundation.NSObject sender) {
            makeInvisibleAll();
            makeVisible(smugmugview);
        }
    }
}
