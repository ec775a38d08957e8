/*
 * Holds one watched folder's upload settings: its database id, path, target upload folder, account
 * text and one on/off flag per upload destination. A folder can be built from raw values, or
 * derived from a parent entry for a subfolder or a different target folder. Derived entries copy
 * the parent's id, account and destination flags, clear both subfolder options and empty
 * pbmUserId_fullPath. Every constructor reads the logged-in id from staticGlobalConst1.pbmUserObj,
 * so that object must be set before any pbmPath is created. Two constructors let a stored
 * lUploadInFolder row override the upload folder they are given.
 */
using System.Linq;
using System.IO;

namespace DravoTia
{
    public class pbmPath
    {
        /// <summary>
        /// Builds an entry from stored values. The uploadInFolderL argument is only a fallback,
        /// because a matching database row replaces it before any field is set.
        /// </summary>
        public pbmPath(int lPathPhotoIdL, string fullPathL, string uploadInFolderL, string FileFolderAccountL, string pbmUserId_fullPathL, bool uploadSubfoldersL, bool autoAddSubfolderL, bool UploadInFlickrL, bool uploadInPicasaL, bool uploadInSmugmugL, bool uploadInSkydriveL, bool uploadInDropboxL, bool uploadInBoxL, bool uploadInFacebookL, bool uploadInGoogleDriveL, bool uploadInMyComputerL, string defaultFolderL, bool photoOrVideoL,bool uploadInPhotobucketL,bool uploadInYoutubeL,bool uploadInAmazonL,bool uploadInPcloudL)
        {

            // scalarQuery returns null when no row matches this lPathPhotoId, and the argument is
            // then kept. Otherwise the stored value wins, even if the caller passed a different
            // folder.
            var rs = pbmSqliteHelper.scalarQuery("select uploadInFolder from lUploadInFolder where lPathPhotoId = " + lPathPhotoIdL.ToString());
            if (rs != null)
            {
                uploadInFolderL = rs.ToString();
            }

            // Comes from global login state, not from any argument, so it can differ from the id
            // inside pbmUserId_fullPathL.
            pbmUserId = staticGlobalConst1.pbmUserObj.pbmLoginId;
            lPathPhotoId = lPathPhotoIdL;
            fullPath = fullPathL;
            uploadInFolder = uploadInFolderL;
            FileFolderAccount = FileFolderAccountL;
            pbmUserId_fullPath = pbmUserId_fullPathL;
            uploadSubfolders = uploadSubfoldersL;
            autoAddSubfolder = autoAddSubfolderL;
            uploadInFlickr = UploadInFlickrL;
            uploadInPicasa = uploadInPicasaL;
            uploadInSmugmug = uploadInSmugmugL;
            uploadInSkydrive = uploadInSkydriveL;
            uploadInDropbox = uploadInDropboxL;
            uploadInBox = uploadInBoxL;
            uploadInFacebook = uploadInFacebookL;
            uploadInGoogleDrive = uploadInGoogleDriveL;
            uploadInYoutube = uploadInYoutubeL;
            uploadInAmazon = uploadInAmazonL;
            uploadInPcloud = uploadInPcloudL;
            uploadInMyComputer = uploadInMyComputerL;
            defaultFolder = defaultFolderL;
            photoOrVideo = photoOrVideoL;
            uploadInPhotobucket = uploadInPhotobucketL;
            
            // For this entry fullPathParent and relativePath both equal its own full path. Derived
            // entries instead point these two fields at their parent's path.
            fullPathParent = fullPath;
            relativePath = fullPathL;
        }
        
        /// <summary>
        /// Derives a subfolder entry whose fullPath is di.FullName. uploadInFolder is copied
        /// straight from pp, with no database lookup.
        /// </summary>
        public pbmPath(pbmPath pp, DirectoryInfo di)
        {
            pbmUserId = staticGlobalConst1.pbmUserObj.pbmLoginId;
            lPathPhotoId = pp.lPathPhotoId;
            fullPath = di.FullName;
            uploadInFolder = pp.uploadInFolder;
            FileFolderAccount = pp.FileFolderAccount;
            // A derived entry always gets an empty pbmUserId_fullPath and both subfolder flags
            // switched off, whatever the parent had.
            pbmUserId_fullPath = "";
            uploadSubfolders = false;
            autoAddSubfolder = false;
            uploadInFlickr = pp.uploadInFlickr;
            uploadInPicasa = pp.uploadInPicasa;
            uploadInSmugmug = pp.uploadInSmugmug;
            uploadInSkydrive = pp.uploadInSkydrive;
            uploadInDropbox = pp.uploadInDropbox;
            uploadInBox = pp.uploadInBox;
            uploadInFacebook = pp.uploadInFacebook;
            uploadInGoogleDrive = pp.uploadInGoogleDrive;
            uploadInYoutube = pp.uploadInYoutube;
            uploadInAmazon = pp.uploadInAmazon;
            uploadInPcloud = pp.uploadInPcloud;
            uploadInMyComputer = pp.uploadInMyComputer;
            defaultFolder = pp.defaultFolder;
            photoOrVideo = pp.photoOrVideo;
            uploadInPhotobucket = pp.uploadInPhotobucket;

            // Example: pp.fullPath "/P" and di "/P/A" give fullPath "/P/A", with "/P" in both
            // fullPathParent and relativePath. A child built from that child would then point at
            // "/P/A", its immediate parent, not the root.
            fullPathParent = pp.fullPath;
            relativePath = pp.fullPath;
        }

        /// <summary>
        /// Same as the two-argument subfolder constructor, except the upload folder comes from
        /// uploadInFolderL. A lUploadInFolder row keyed by the parent's lPathPhotoId still
        /// overrides that argument.
        /// </summary>
        public pbmPath(pbmPath pp, DirectoryInfo di, string uploadInFolderL)
        {
            
            var rs = pbmSqliteHelper.scalarQuery("select uploadInFolder from lUploadInFolder where lPathPhotoId = " + pp.lPathPhotoId);
            if (rs != null)
            {
                uploadInFolderL = rs.ToString();
            }

            pbmUserId = staticGlobalConst1.pbmUserObj.pbmLoginId;
            lPathPhotoId = pp.lPathPhotoId;
            fullPath = di.FullName;
            uploadInFolder = uploadInFolderL;
            FileFolderAccount = pp.FileFolderAccount;
            pbmUserId_fullPath = "";
            uploadSubfolders = false;
            autoAddSubfolder = false;
            uploadInFlickr = pp.uploadInFlickr;
            uploadInPicasa = pp.uploadInPicasa;
            uploadInSmugmug = pp.uploadInSmugmug;
            uploadInSkydrive = pp.uploadInSkydrive;
            uploadInDropbox = pp.uploadInDropbox;
            uploadInYoutube = pp.uploadInYoutube;
            uploadInAmazon = pp.uploadInAmazon;
            uploadInPcloud = pp.uploadInPcloud;

            uploadInBox = pp.uploadInBox;
            uploadInFacebook = pp.uploadInFacebook;
            uploadInGoogleDrive = pp.uploadInGoogleDrive;
            uploadInMyComputer = pp.uploadInMyComputer;
            defaultFolder = pp.defaultFolder;
            photoOrVideo = pp.photoOrVideo;
            uploadInPhotobucket = pp.uploadInPhotobucket;

            fullPathParent = pp.fullPath;
            relativePath = pp.fullPath;

        }

        public bool autoAddSubfolder { get; set; }
        public string defaultFolder { get; set; }
        public string FileFolderAccount { get; set; }
        public string fullPath { get; set; }
        public string fullPathParent { get; set; }
        public int lPathPhotoId { get; set; }
        public int pbmUserId { get; set; }
        public string pbmUserId_fullPath { get; set; }
        public bool photoOrVideo { get; set; }
        public string relativePath { get; set; }
        /// <summary>
        /// No constructor sets these counters, so a new entry starts with 0 for both.
        /// </summary>
        public int totalPhotoCount { get; set; }
        public int totalVideoCount { get; set; }
        public bool uploadInAmazon { get; set; }
        public bool uploadInPcloud { get; set; }
        public bool uploadInBox { get; set; }
        public bool uploadInDropbox { get; set; }
        public bool uploadInFacebook { get; set; }
        
        public bool uploadInFlickr { get; set; }
        public string uploadInFolder { get; set; }

        public bool uploadInGoogleDrive { get; set; }
        public bool uploadInMyComputer { get; set; }
        public bool uploadInPhotobucket { get; set; }
        public bool uploadInPicasa { get; set; }
        public bool uploadInSkydrive { get; set; }
        public bool uploadInSmugmug { get; set; }
        public bool uploadInYoutube { get; set; }
        public bool uploadSubfolders { get; set; }
        /// <summary>
        /// Derives an entry from pp that keeps pp's id, account and destination flags but takes
        /// uploadInFolderL exactly as given. There is no database lookup here, and fullPathParent
        /// and relativePath are set to pp.fullPath.
        /// </summary>
        public pbmPath(pbmPath pp, string uploadInFolderL)
        {
            pbmUserId = staticGlobalConst1.pbmUserObj.pbmLoginId;
            lPathPhotoId = pp.lPathPhotoId;
            uploadInFolder = uploadInFolderL;
            FileFolderAccount = pp.FileFolderAccount;
            pbmUserId_fullPath = "";
            uploadSubfolders = false;
            autoAddSubfolder = false;
            uploadInFlickr = pp.uploadInFlickr;
            uploadInPicasa = pp.uploadInPicasa;
            uploadInSmugmug = pp.uploadInSmugmug;
            uploadInSkydrive = pp.uploadInSkydrive;
            uploadInDropbox = pp.uploadInDropbox;
            uploadInBox = pp.uploadInBox;
            uploadInFacebook = pp.uploadInFacebook;
            uploadInGoogleDrive = pp.uploadInGoogleDrive;
            uploadInMyComputer = pp.uploadInMyComputer;
            defaultFolder = pp.defaultFolder;
            photoOrVideo = pp.photoOrVideo;
            uploadInPhotobucket = pp.uploadInPhotobucket;
            uploadInYoutube = pp.uploadInYoutube;
            uploadInAmazon = pp.uploadInAmazon;
            uploadInPcloud = pp.uploadInPcloud;

            fullPathParent = pp.fullPath;
            relativePath = pp.fullPath;
        }
        
    }
}
