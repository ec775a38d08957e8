
PRAGMA foreign_keys = OFF;

CREATE TABLE IF NOT EXISTS 'pbmSetting' (
  'pbmSettingId'           INTEGER PRIMARY KEY NOT NULL,
  'loginId'                VARCHAR NOT NULL DEFAULT '',
  'loginPwd'               VARCHAR NOT NULL DEFAULT '',
  'handleWin32'            VARCHAR DEFAULT '',
  'migrate35to38Complete'  BOOL DEFAULT 0,
  'showChatHelpOnStart'    BOOL NOT NULL DEFAULT 1,
  'dravotiaExitSurveyDone' BOOL NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS 'pbmIndividualSetting' (
  'individualUserSettingId'  INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  'pbmLoginId'               INTEGER,
  'pbmLoginEmail'            VARCHAR,
  'pbmPwd'                   VARCHAR,
  'defaultLanguage'          VARCHAR DEFAULT 'ENGLISH',
  'uploadOnIdle'             BOOL NOT NULL DEFAULT 0,
  'allowDuplicate'           BOOL NOT NULL DEFAULT 0,
  'pauseUpload'              BOOL NOT NULL DEFAULT 0,
  'myComputerSavePath'       VARCHAR DEFAULT '',
  'retryFailedUpload'        BOOL NOT NULL DEFAULT 0,
  'loadOnStartup'            BOOL NOT NULL DEFAULT 1,
  'showHelpOnStart'          BOOL NOT NULL DEFAULT 1,
  'throttleSpeed'            BOOL NOT NULL DEFAULT 0,
  'uploadSpeedKbMb'          VARCHAR DEFAULT 'Kbps',
  'uploadSpeed'              INTEGER NOT NULL DEFAULT 50,
  'flickrDedupe'             BOOL DEFAULT 0,
  'picasaDedupe'             BOOL DEFAULT 0,
  'smugmugDedupe'            BOOL DEFAULT 0,
  'facebookDedupe'           BOOL DEFAULT 0,
  'dedupeDeleteUpload'       BOOL NOT NULL DEFAULT 0,
  'runningPhotoUploadCount'  INTEGER DEFAULT 0,
  'runningVideoUploadCount'  INTEGER DEFAULT 0,
  'runningMigrateUploadCount' INTEGER DEFAULT 0,
  'runningDedupeUploadCount' INTEGER DEFAULT 0,
  'uploadDuration'           INTEGER NOT NULL DEFAULT (1800000),
  'maxUploadCount'           INTEGER NOT NULL DEFAULT (5000),
  'firstLogin'               BOOL NOT NULL DEFAULT 0,
  'firstUpload'              BOOL NOT NULL DEFAULT 0,
  'firstPaid'                BOOL NOT NULL DEFAULT 0,
  'enableActualStructure'    BOOL DEFAULT 1,
  'enableSFUpload'           BOOL DEFAULT 1,
  'enableReUploadWhenMetaDataChanges' BOOL DEFAULT 1,
  'sessionVariable'          VARCHAR NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS 'lPathPhoto' (
  'lPathPhotoId'        INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  'pbmUserId'           INTEGER,
  'fullPath'            VARCHAR,
  'uploadInFolder'      VARCHAR,
  'FileFolderAccount'   VARCHAR,
  'pbmUserId_fullPath'  VARCHAR,
  'uploadSubfolders'    BOOL NOT NULL DEFAULT 0,
  'autoAddSubfolder'    BOOL NOT NULL DEFAULT 0,
  'uploadInFlickr'      BOOL NOT NULL DEFAULT 0,
  'uploadInPicasa'      BOOL NOT NULL DEFAULT 0,
  'uploadInSmugmug'     BOOL NOT NULL DEFAULT 0,
  'uploadInSkydrive'    BOOL NOT NULL DEFAULT 0,
  'uploadInDropbox'     BOOL NOT NULL DEFAULT 0,
  'uploadInBox'         BOOL NOT NULL DEFAULT 0,
  'uploadInFacebook'    BOOL NOT NULL DEFAULT 0,
  'uploadInGoogleDrive' BOOL NOT NULL DEFAULT 0,
  'uploadInMyComputer'  BOOL NOT NULL DEFAULT 0,
  'defaultFolder'       VARCHAR,
  'photoOrVideo'        BOOL NOT NULL DEFAULT 1,
  'uploadInPhotobucket' BOOL NOT NULL DEFAULT 0,
  'sessionVariable'     VARCHAR DEFAULT '',
  'uploadInYoutube'     BOOL NOT NULL DEFAULT 0,
  'uploadInAmazon'      BOOL NOT NULL DEFAULT 0,
  'uploadInPcloud'      BOOL NOT NULL DEFAULT 0,
  'uploadInFoursquare'  BOOL NOT NULL DEFAULT 0,
  'uploadInInstagram'   BOOL NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS 'lPathSubfolderPhoto' (
  'lPathSubfolderPhotoId' INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  'lPathPhotoId'          INTEGER,
  'fullPathSubfolder'     VARCHAR
);

CREATE TABLE IF NOT EXISTS 'lUpload' (
  'lUploadId'              INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  'uploadedTo'             VARCHAR,
  'fullPath'               VARCHAR,
  'uploadedInFolder'       VARCHAR,
  'sizeOfFile'             INTEGER,
  'responseString'         VARCHAR,
  'uploadDuration'         VARCHAR,
  'uploadStatusPassOrFail' BOOL NOT NULL DEFAULT 0,
  'uploadEndTime'          VARCHAR,
  'photoOrVideo'           BOOL NOT NULL DEFAULT 1,
  'fileOrUrl'              BOOL NOT NULL DEFAULT 1,
  'pbmUserId'              INTEGER,
  'checksum'               VARCHAR,
  'uniqueString'           VARCHAR,
  'fileExtension'          VARCHAR,
  'smallChecksum'          VARCHAR,
  'uploadStartTime'        VARCHAR,
  'isMigrate'              BOOL DEFAULT 0,
  'isDedupe'               BOOL DEFAULT 0,
  'sessionVariable'        VARCHAR NOT NULL DEFAULT '',
  'fileTimeStamp'          VARCHAR,
  'migrated35_39'          BOOL DEFAULT 0
);
CREATE INDEX IF NOT EXISTS 'ix_lUpload_user_session' ON 'lUpload' ('pbmUserId','sessionVariable');
CREATE INDEX IF NOT EXISTS 'ix_lUpload_uniqueString' ON 'lUpload' ('uniqueString');

CREATE TABLE IF NOT EXISTS 'lUploadFailed' (
  'lUploadId'              INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  'uploadedTo'             VARCHAR,
  'fullPath'               VARCHAR,
  'uploadedInFolder'       VARCHAR,
  'sizeOfFile'             INTEGER,
  'responseString'         VARCHAR,
  'uploadDuration'         VARCHAR,
  'uploadStatusPassOrFail' BOOL NOT NULL DEFAULT 0,
  'uploadEndTime'          VARCHAR,
  'photoOrVideo'           BOOL NOT NULL DEFAULT 1,
  'fileOrUrl'              BOOL NOT NULL DEFAULT 1,
  'pbmUserId'              INTEGER,
  'checksum'               VARCHAR,
  'uniqueString'           VARCHAR,
  'fileExtension'          VARCHAR,
  'smallChecksum'          VARCHAR,
  'uploadStartTime'        VARCHAR,
  'isMigrate'              BOOL DEFAULT 0,
  'isDedupe'               BOOL DEFAULT 0,
  'sessionVariable'        VARCHAR NOT NULL DEFAULT '',
  'fileTimeStamp'          VARCHAR,
  'migrated35_39'          BOOL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS 'pbmHttpUrl' (
  'pbmHttpUrlId'    INTEGER PRIMARY KEY NOT NULL,
  'pbmUserEmail'    VARCHAR,
  'sourceActUserId' VARCHAR,
  'url'             VARCHAR,
  'accountType'     VARCHAR,
  'checksum'        VARCHAR,
  'photoId'         VARCHAR,
  'photoVideoTitle' VARCHAR,
  'albumName'       VARCHAR,
  'photoVideoDate'  DATETIME,
  'folderId'        VARCHAR,
  'deDuped'         BOOL DEFAULT (0),
  'picSize'         INTEGER,
  'checksumSimple'  VARCHAR,
  'dedupeProcessed' BOOL DEFAULT (0),
  'comment'         VARCHAR,
  'altered'         VARCHAR,
  'pcloudFileCode'  VARCHAR
);
CREATE INDEX IF NOT EXISTS 'ix_pbmHttpUrl_user_act' ON 'pbmHttpUrl' ('pbmUserEmail','accountType','sourceActUserId');
CREATE INDEX IF NOT EXISTS 'ix_pbmHttpUrl_checksumSimple' ON 'pbmHttpUrl' ('checksumSimple');

CREATE TABLE IF NOT EXISTS 'pbmHttpUrlDeduped' (
  'pbmHttpUrlId'    INTEGER NOT NULL DEFAULT (null),
  'pbmUserEmail'    VARCHAR,
  'sourceActUserId' VARCHAR,
  'url'             VARCHAR,
  'accountType'     VARCHAR,
  'checksum'        VARCHAR,
  'photoId'         VARCHAR,
  'photoVideoTitle' VARCHAR,
  'albumName'       VARCHAR,
  'photoVideoDate'  DATETIME,
  'folderId'        VARCHAR,
  'deDuped'         BOOL DEFAULT (0),
  'picSize'         INTEGER,
  'checksumSimple'  VARCHAR,
  'dedupeProcessed' BOOL DEFAULT (0),
  'comment'         VARCHAR,
  'altered'         VARCHAR,
  'pcloudFileCode'  VARCHAR
);

CREATE TABLE IF NOT EXISTS 'pbmHttpUrlRecord' ('pbmHttpUrlRecordId' INTEGER PRIMARY KEY  NOT NULL ,'pbmLoginEmail' VARCHAR,'sourceAccountId' VARCHAR,'endTime' DATETIME, 'sourceAct' VARCHAR, 'sourceActName' VARCHAR);

CREATE TABLE IF NOT EXISTS 'lMigrate' ('lMigrateId' INTEGER PRIMARY KEY  AUTOINCREMENT  NOT NULL , 'pbmEmail' VARCHAR, 'pbmActUserId' VARCHAR, 'accountType' VARCHAR, 'startTime' DATETIME, 'endTime' DATETIME, 'priority' BOOL DEFAULT 0, 'userId' VARCHAR, 'pbmActUserName' VARCHAR);

CREATE TABLE IF NOT EXISTS 'lBackupSchedule' ('lBackupScheduleId' INTEGER PRIMARY KEY  NOT NULL ,'loginEmail' VARCHAR,'monBackup' BOOL,'tueBackup' BOOL,'wedBackup' BOOL,'thursBackup' BOOL,'friBackup' BOOL,'satBackup' BOOL,'sunBackup' BOOL,'includeExcludeTime' BOOL,'startTime' DATETIME,'endTime' DATETIME,'scheduleEnabled' BOOL DEFAULT (0) ,'ScheduleEnabledTime' BOOL DEFAULT (0) );

CREATE TABLE IF NOT EXISTS 'lDedupe' ('lDedupeId' INTEGER PRIMARY KEY  NOT NULL ,'lName' VARCHAR,'lAccountFolder' BOOL,'lpbmUserId' INTEGER);

CREATE TABLE IF NOT EXISTS 'lUploadSession' ('lUploadSessionId' INTEGER PRIMARY KEY  NOT NULL  DEFAULT (null) ,'lUploadSessionDateTime' DATETIME,'sessionVariable' VARCHAR,'pbmLoginEmail' VARCHAR);

CREATE TABLE IF NOT EXISTS 'lVisibility' ('lVisibilityID' INTEGER PRIMARY KEY  NOT NULL ,'lPathPhotoId' INTEGER,'flickrPhotoTagText' VARCHAR DEFAULT (null) ,'flickrPhotoDescText' VARCHAR DEFAULT (null) ,'flickrPhotoIsPublic' BOOL DEFAULT (null) ,'flickrPhotoIsFamily' BOOL DEFAULT (null) ,'flickrPhotoIsFriend' BOOL DEFAULT (null) ,'lVisibilityTs' DATETIME DEFAULT (CURRENT_TIMESTAMP) ,'flickrUploadInFolder' VARCHAR,'flickrAlbumTitle' VARCHAR DEFAULT (200) ,'flickrAlbumDesc' VARCHAR DEFAULT (500) ,'picasaAlbumTitle' VARCHAR DEFAULT (200) ,'picasaAlbumIsPublic' BOOL DEFAULT (0) ,'picasaAlbumIsUnlisted' BOOL DEFAULT (0) ,'picasaAlbumIsPrivate' BOOL DEFAULT (1) ,'picasaUploadInFolder' VARCHAR DEFAULT (200) ,'smugmugAlbumIsPublic' BOOL DEFAULT (0) ,'smugmugAlbumIsProtected' BOOL DEFAULT (1) ,'smugmugAlbumIsSearchable' BOOL DEFAULT (0) ,'smugmugUploadInFolder' VARCHAR DEFAULT (200) ,'skydriveAlbumDesc' VARCHAR DEFAULT (500) ,'skydriveUploadInFolder' VARCHAR DEFAULT (200) ,'facebookAlbumPrivEveryone' BOOL DEFAULT (0) ,'facebookAlbumPrivFoF' BOOL DEFAULT (0) ,'facebookAlbumPrivAllF' BOOL DEFAULT (0) ,'facebookAlbumPrivSelf' BOOL DEFAULT (1) ,'facebookPhotoPrivEveryone' BOOL DEFAULT (0) ,'facebookPhotoPrivFoF' BOOL DEFAULT (0) ,'facebookPhotoPrivAllF' BOOL DEFAULT (0) ,'facebookPhotoPrivSelf' BOOL DEFAULT (1) ,'facebookUploadInFolder' VARCHAR DEFAULT (200) ,'gdriveAlbumDesc' VARCHAR DEFAULT (500) ,'gdriveUploadInFolder' VARCHAR DEFAULT (200) ,'pbucketPhotoDesc' VARCHAR DEFAULT (200) ,'pbucketUploadInFolder' VARCHAR DEFAULT (200) ,'flickrAlbumIsPublic' BOOL DEFAULT (0) ,'flickrAlbumIsFamily' BOOL DEFAULT (0) ,'flickrAlbumIsFriend' BOOL DEFAULT (0) );

CREATE TABLE IF NOT EXISTS 'pic_pbmTUploadedChecksum' ('pbmUploadedChecksumId' INTEGER PRIMARY KEY  NOT NULL  DEFAULT (null) ,'pbmUploadedChecksum' VARCHAR,'pbmGuid' VARCHAR,'uploadedChecksumTs' DATETIME NULL  DEFAULT (CURRENT_TIMESTAMP), 'altered' VARCHAR);
CREATE INDEX IF NOT EXISTS 'ix_pic_pbmTUploadedChecksum' ON 'pic_pbmTUploadedChecksum' ('pbmUploadedChecksum');

CREATE TABLE IF NOT EXISTS 'lUploadInFolder' ('lUploadInFolderId' INTEGER PRIMARY KEY  NOT NULL ,'lPathPhotoId' INTEGER DEFAULT (null) ,'uploadInFolder' VARCHAR);

CREATE TABLE IF NOT EXISTS 'SmugMugImageInfo' ('id' INTEGER PRIMARY KEY  AUTOINCREMENT  NOT NULL , 'userEmail' VARCHAR, 'sourceActId' VARCHAR, 'photoId' VARCHAR, 'imageTitle' VARCHAR, 'imageCaption' VARCHAR,'imageKeywords' VARCHAR, 'photokey' VARCHAR);

CREATE TABLE IF NOT EXISTS 'pbmTestRecord' (
  'pbmTestRecordId' INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  'accountType'     VARCHAR,
  'timeTaken'       REAL
);

CREATE TABLE IF NOT EXISTS 'IPhotoEvents' (
  'IPhotoEventsId' INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  'pbmUserID'      INTEGER,
  'iPhotoLibPath'  VARCHAR
);

CREATE TABLE IF NOT EXISTS 'company' (
  'id'    VARCHAR,
  'seats' VARCHAR
);

INSERT OR IGNORE INTO 'pbmSetting'
  ('pbmSettingId','loginId','loginPwd','handleWin32','migrate35to38Complete','showChatHelpOnStart','dravotiaExitSurveyDone')
  VALUES (1,'','','',1,1,0);

