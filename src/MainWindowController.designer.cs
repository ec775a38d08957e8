namespace DravoTia
{
	using Foundation;
	using System.CodeDom.Compiler;

	public partial class MainWindowController
	{
		private void ReleaseDesignerOutlets ()
		{
			if (accountUpgradebtn != null) {
				accountUpgradebtn.Dispose ();
				accountUpgradebtn = null;
			}

			if (accupdatebox != null) {
				accupdatebox.Dispose ();
				accupdatebox = null;
			}

			if (assoacbtn != null) {
				assoacbtn.Dispose ();
				assoacbtn = null;
			}

			if (assophoto != null) {
				assophoto.Dispose ();
				assophoto = null;
			}

			if (assovideo != null) {
				assovideo.Dispose ();
				assovideo = null;
			}

			if (backbtn != null) {
				backbtn.Dispose ();
				backbtn = null;
			}

			if (backupPhoto != null) {
				backupPhoto.Dispose ();
				backupPhoto = null;
			}

			if (backupVideo != null) {
				backupVideo.Dispose ();
				backupVideo = null;
			}

			if (boxmigration != null) {
				boxmigration.Dispose ();
				boxmigration = null;
			}

			if (boxphoto != null) {
				boxphoto.Dispose ();
				boxphoto = null;
			}

			if (boxvideo != null) {
				boxvideo.Dispose ();
				boxvideo = null;
			}

			if (btnAccount != null) {
				btnAccount.Dispose ();
				btnAccount = null;
			}

			if (btnDedupe != null) {
				btnDedupe.Dispose ();
				btnDedupe = null;
			}

			if (btnDedupeAccount != null) {
				btnDedupeAccount.Dispose ();
				btnDedupeAccount = null;
			}

			if (btnDedupeFolder != null) {
				btnDedupeFolder.Dispose ();
				btnDedupeFolder = null;
			}

			if (btnDedupeup != null) {
				btnDedupeup.Dispose ();
				btnDedupeup = null;
			}

			if (btnMigrate != null) {
				btnMigrate.Dispose ();
				btnMigrate = null;
			}

			if (btnMigrateMan != null) {
				btnMigrateMan.Dispose ();
				btnMigrateMan = null;
			}

			if (btnmigrateUpgrade != null) {
				btnmigrateUpgrade.Dispose ();
				btnmigrateUpgrade = null;
			}

			if (btnPhoto != null) {
				btnPhoto.Dispose ();
				btnPhoto = null;
			}

			if (btnPhotoGoPremium != null) {
				btnPhotoGoPremium.Dispose ();
				btnPhotoGoPremium = null;
			}

			if (btnPhotosLib != null) {
				btnPhotosLib.Dispose ();
				btnPhotosLib = null;
			}

			if (btnPhotosVideo != null) {
				btnPhotosVideo.Dispose ();
				btnPhotosVideo = null;
			}

			if (btnSettings != null) {
				btnSettings.Dispose ();
				btnSettings = null;
			}

			if (btnTrailProPhoto != null) {
				btnTrailProPhoto.Dispose ();
				btnTrailProPhoto = null;
			}

			if (btnVideo != null) {
				btnVideo.Dispose ();
				btnVideo = null;
			}

			if (btnVideoup != null) {
				btnVideoup.Dispose ();
				btnVideoup = null;
			}

			if (choosededupe != null) {
				choosededupe.Dispose ();
				choosededupe = null;
			}

			if (choosemigrate != null) {
				choosemigrate.Dispose ();
				choosemigrate = null;
			}

			if (choosephoto != null) {
				choosephoto.Dispose ();
				choosephoto = null;
			}

			if (choosevideo != null) {
				choosevideo.Dispose ();
				choosevideo = null;
			}

			if (cldedupephoto != null) {
				cldedupephoto.Dispose ();
				cldedupephoto = null;
			}

			if (csvpnlLogin != null) {
				csvpnlLogin.Dispose ();
				csvpnlLogin = null;
			}

			if (cswVideopanel != null) {
				cswVideopanel.Dispose ();
				cswVideopanel = null;
			}

			if (dedupecstm != null) {
				dedupecstm.Dispose ();
				dedupecstm = null;
			}

			if (dedupeGopremium != null) {
				dedupeGopremium.Dispose ();
				dedupeGopremium = null;
			}

			if (dedupeinvitetxt != null) {
				dedupeinvitetxt.Dispose ();
				dedupeinvitetxt = null;
			}

			if (deduperadio != null) {
				deduperadio.Dispose ();
				deduperadio = null;
			}

			if (dedupescroll != null) {
				dedupescroll.Dispose ();
				dedupescroll = null;
			}

			if (discuss != null) {
				discuss.Dispose ();
				discuss = null;
			}

			if (errorbox != null) {
				errorbox.Dispose ();
				errorbox = null;
			}

			if (flpMigrate != null) {
				flpMigrate.Dispose ();
				flpMigrate = null;
			}

			if (imageBusyNeed != null) {
				imageBusyNeed.Dispose ();
				imageBusyNeed = null;
			}

			if (imgTrProD != null) {
				imgTrProD.Dispose ();
				imgTrProD = null;
			}

			if (imgTrProM != null) {
				imgTrProM.Dispose ();
				imgTrProM = null;
			}

			if (imgTrProP != null) {
				imgTrProP.Dispose ();
				imgTrProP = null;
			}

			if (imgTrProV != null) {
				imgTrProV.Dispose ();
				imgTrProV = null;
			}

			if (interneterror != null) {
				interneterror.Dispose ();
				interneterror = null;
			}

			if (iphotobtn != null) {
				iphotobtn.Dispose ();
				iphotobtn = null;
			}

			if (iphotoVideo != null) {
				iphotoVideo.Dispose ();
				iphotoVideo = null;
			}

			if (lbarPbarDedupe != null) {
				lbarPbarDedupe.Dispose ();
				lbarPbarDedupe = null;
			}

			if (lblMycomputerSavePath != null) {
				lblMycomputerSavePath.Dispose ();
				lblMycomputerSavePath = null;
			}

			if (lblTrProD != null) {
				lblTrProD.Dispose ();
				lblTrProD = null;
			}

			if (lblTrProM != null) {
				lblTrProM.Dispose ();
				lblTrProM = null;
			}

			if (lblTrProP != null) {
				lblTrProP.Dispose ();
				lblTrProP = null;
			}

			if (lblTrProV != null) {
				lblTrProV.Dispose ();
				lblTrProV = null;
			}

			if (linephoto != null) {
				linephoto.Dispose ();
				linephoto = null;
			}

			if (linevideo != null) {
				linevideo.Dispose ();
				linevideo = null;
			}

			if (lnkForum != null) {
				lnkForum.Dispose ();
				lnkForum = null;
			}

			if (lnkdravotia != null) {
				lnkdravotia.Dispose ();
				lnkdravotia = null;
			}

			if (lnkteam != null) {
				lnkteam.Dispose ();
				lnkteam = null;
			}

			if (loginView != null) {
				loginView.Dispose ();
				loginView = null;
			}

			if (migrateGoPremium != null) {
				migrateGoPremium.Dispose ();
				migrateGoPremium = null;
			}

			if (migrateinvitetxt != null) {
				migrateinvitetxt.Dispose ();
				migrateinvitetxt = null;
			}

			if (migratescroll != null) {
				migratescroll.Dispose ();
				migratescroll = null;
			}

			if (myaccpop != null) {
				myaccpop.Dispose ();
				myaccpop = null;
			}

			if (mybusybox != null) {
				mybusybox.Dispose ();
				mybusybox = null;
			}

			if (mynsvtemp2 != null) {
				mynsvtemp2.Dispose ();
				mynsvtemp2 = null;
			}

			if (needhelp != null) {
				needhelp.Dispose ();
				needhelp = null;
			}

			if (nschkboxactualupload != null) {
				nschkboxactualupload.Dispose ();
				nschkboxactualupload = null;
			}

			if (nschkboxreupload != null) {
				nschkboxreupload.Dispose ();
				nschkboxreupload = null;
			}

			if (nschkboxsuperfastupload != null) {
				nschkboxsuperfastupload.Dispose ();
				nschkboxsuperfastupload = null;
			}

			if (nschkbxAllowDupulicate != null) {
				nschkbxAllowDupulicate.Dispose ();
				nschkbxAllowDupulicate = null;
			}

			if (nschkbxBackupAgain != null) {
				nschkbxBackupAgain.Dispose ();
				nschkbxBackupAgain = null;
			}

			if (nschkbxLoadOnStartup != null) {
				nschkbxLoadOnStartup.Dispose ();
				nschkbxLoadOnStartup = null;
			}

			if (nschkbxRetryFailedUpload != null) {
				nschkbxRetryFailedUpload.Dispose ();
				nschkbxRetryFailedUpload = null;
			}

			if (nschkbxUploadLimit != null) {
				nschkbxUploadLimit.Dispose ();
				nschkbxUploadLimit = null;
			}

			if (nschkbxUploadWhenIdle != null) {
				nschkbxUploadWhenIdle.Dispose ();
				nschkbxUploadWhenIdle = null;
			}

			if (nscmbxKbpsOrMbps != null) {
				nscmbxKbpsOrMbps.Dispose ();
				nscmbxKbpsOrMbps = null;
			}

			if (nscmbxMaxCount != null) {
				nscmbxMaxCount.Dispose ();
				nscmbxMaxCount = null;
			}

			if (nscmbxUploadInterval != null) {
				nscmbxUploadInterval.Dispose ();
				nscmbxUploadInterval = null;
			}

			if (nsflowLayoutPanel5 != null) {
				nsflowLayoutPanel5.Dispose ();
				nsflowLayoutPanel5 = null;
			}

			if (nsflpContainer_migrate != null) {
				nsflpContainer_migrate.Dispose ();
				nsflpContainer_migrate = null;
			}

			if (nsflpContainer_photo != null) {
				nsflpContainer_photo.Dispose ();
				nsflpContainer_photo = null;
			}

			if (nsflpContainer_video != null) {
				nsflpContainer_video.Dispose ();
				nsflpContainer_video = null;
			}

			if (nsflpMigrateHeader != null) {
				nsflpMigrateHeader.Dispose ();
				nsflpMigrateHeader = null;
			}

			if (nsflpPhotoHeader != null) {
				nsflpPhotoHeader.Dispose ();
				nsflpPhotoHeader = null;
			}

			if (nsflpPhotoOuter != null) {
				nsflpPhotoOuter.Dispose ();
				nsflpPhotoOuter = null;
			}

			if (nsflpSettings != null) {
				nsflpSettings.Dispose ();
				nsflpSettings = null;
			}

			if (nsflpVideoHeader != null) {
				nsflpVideoHeader.Dispose ();
				nsflpVideoHeader = null;
			}

			if (nsflpWhiteSettings != null) {
				nsflpWhiteSettings.Dispose ();
				nsflpWhiteSettings = null;
			}

			if (nslbarPbarMigrate != null) {
				nslbarPbarMigrate.Dispose ();
				nslbarPbarMigrate = null;
			}

			if (nslbarPbarPhoto != null) {
				nslbarPbarPhoto.Dispose ();
				nslbarPbarPhoto = null;
			}

			if (nslbarPbarVideo != null) {
				nslbarPbarVideo.Dispose ();
				nslbarPbarVideo = null;
			}

			if (nslblDedupeStatus1 != null) {
				nslblDedupeStatus1.Dispose ();
				nslblDedupeStatus1 = null;
			}

			if (nslblDedupeStatusLine1 != null) {
				nslblDedupeStatusLine1.Dispose ();
				nslblDedupeStatusLine1 = null;
			}

			if (nslblDedupeStatusLine2 != null) {
				nslblDedupeStatusLine2.Dispose ();
				nslblDedupeStatusLine2 = null;
			}

			if (nslblMigrateStatus != null) {
				nslblMigrateStatus.Dispose ();
				nslblMigrateStatus = null;
			}

			if (nslblMigrateStatus1 != null) {
				nslblMigrateStatus1.Dispose ();
				nslblMigrateStatus1 = null;
			}

			if (nslblMigrateStatusLine1 != null) {
				nslblMigrateStatusLine1.Dispose ();
				nslblMigrateStatusLine1 = null;
			}

			if (nslblMigrateStatusLine2 != null) {
				nslblMigrateStatusLine2.Dispose ();
				nslblMigrateStatusLine2 = null;
			}

			if (nslblPhotoStatus != null) {
				nslblPhotoStatus.Dispose ();
				nslblPhotoStatus = null;
			}

			if (nslblPhotoStatus1 != null) {
				nslblPhotoStatus1.Dispose ();
				nslblPhotoStatus1 = null;
			}

			if (nslblPhotoStatusLine1 != null) {
				nslblPhotoStatusLine1.Dispose ();
				nslblPhotoStatusLine1 = null;
			}

			if (nslblPhotoStatusLine2 != null) {
				nslblPhotoStatusLine2.Dispose ();
				nslblPhotoStatusLine2 = null;
			}

			if (nslblTimeRemMigrate != null) {
				nslblTimeRemMigrate.Dispose ();
				nslblTimeRemMigrate = null;
			}

			if (nslblTimeRemPhoto != null) {
				nslblTimeRemPhoto.Dispose ();
				nslblTimeRemPhoto = null;
			}

			if (nslblTimeRemVideo != null) {
				nslblTimeRemVideo.Dispose ();
				nslblTimeRemVideo = null;
			}

			if (nslblVideoStatus != null) {
				nslblVideoStatus.Dispose ();
				nslblVideoStatus = null;
			}

			if (nslblVideoStatus1 != null) {
				nslblVideoStatus1.Dispose ();
				nslblVideoStatus1 = null;
			}

			if (nslblVideoStatusLine1 != null) {
				nslblVideoStatusLine1.Dispose ();
				nslblVideoStatusLine1 = null;
			}

			if (nslblVideoStatusLine2 != null) {
				nslblVideoStatusLine2.Dispose ();
				nslblVideoStatusLine2 = null;
			}

			if (nslnklblChangeMyComputerPath != null) {
				nslnklblChangeMyComputerPath.Dispose ();
				nslnklblChangeMyComputerPath = null;
			}

			if (nspbarMigrateFull != null) {
				nspbarMigrateFull.Dispose ();
				nspbarMigrateFull = null;
			}

			if (nspbarMigrateSingle != null) {
				nspbarMigrateSingle.Dispose ();
				nspbarMigrateSingle = null;
			}

			if (nspbarPhotoFull != null) {
				nspbarPhotoFull.Dispose ();
				nspbarPhotoFull = null;
			}

			if (nspBarPhotoSingle != null) {
				nspBarPhotoSingle.Dispose ();
				nspBarPhotoSingle = null;
			}

			if (nspbarVideoFull != null) {
				nspbarVideoFull.Dispose ();
				nspbarVideoFull = null;
			}

			if (nspBarVideoSingle != null) {
				nspBarVideoSingle.Dispose ();
				nspBarVideoSingle = null;
			}

			if (nspbDedupe != null) {
				nspbDedupe.Dispose ();
				nspbDedupe = null;
			}

			if (nspbLoginBusy != null) {
				nspbLoginBusy.Dispose ();
				nspbLoginBusy = null;
			}

			if (nspbMigrate != null) {
				nspbMigrate.Dispose ();
				nspbMigrate = null;
			}

			if (nspbPauseDedupe != null) {
				nspbPauseDedupe.Dispose ();
				nspbPauseDedupe = null;
			}

			if (nspbPauseMigrate != null) {
				nspbPauseMigrate.Dispose ();
				nspbPauseMigrate = null;
			}

			if (nspbPausePhoto != null) {
				nspbPausePhoto.Dispose ();
				nspbPausePhoto = null;
			}

			if (nspbPauseVideo != null) {
				nspbPauseVideo.Dispose ();
				nspbPauseVideo = null;
			}

			if (nspbRegisterBusy != null) {
				nspbRegisterBusy.Dispose ();
				nspbRegisterBusy = null;
			}

			if (nspbResetBusy != null) {
				nspbResetBusy.Dispose ();
				nspbResetBusy = null;
			}

			if (nspbUploadPhoto != null) {
				nspbUploadPhoto.Dispose ();
				nspbUploadPhoto = null;
			}

			if (nspbUploadVideo != null) {
				nspbUploadVideo.Dispose ();
				nspbUploadVideo = null;
			}

			if (nsphotoacc != null) {
				nsphotoacc.Dispose ();
				nsphotoacc = null;
			}

			if (NSPhotoNew != null) {
				NSPhotoNew.Dispose ();
				NSPhotoNew = null;
			}

			if (nspnlAccount != null) {
				nspnlAccount.Dispose ();
				nspnlAccount = null;
			}

			if (nspnlInviteEarn != null) {
				nspnlInviteEarn.Dispose ();
				nspnlInviteEarn = null;
			}

			if (nspnlPbarDedupe != null) {
				nspnlPbarDedupe.Dispose ();
				nspnlPbarDedupe = null;
			}

			if (nspnlPbarMigrate != null) {
				nspnlPbarMigrate.Dispose ();
				nspnlPbarMigrate = null;
			}

			if (nspnlPbarPhoto != null) {
				nspnlPbarPhoto.Dispose ();
				nspnlPbarPhoto = null;
			}

			if (nspnlPbarVideo != null) {
				nspnlPbarVideo.Dispose ();
				nspnlPbarVideo = null;
			}

			if (nspnlResetResult != null) {
				nspnlResetResult.Dispose ();
				nspnlResetResult = null;
			}

			if (nspnlVideoOuter != null) {
				nspnlVideoOuter.Dispose ();
				nspnlVideoOuter = null;
			}

			if (nsrbDupeDelete != null) {
				nsrbDupeDelete.Dispose ();
				nsrbDupeDelete = null;
			}

			if (nsrbDupeMove != null) {
				nsrbDupeMove.Dispose ();
				nsrbDupeMove = null;
			}

			if (nstxtbxEmail != null) {
				nstxtbxEmail.Dispose ();
				nstxtbxEmail = null;
			}

			if (nstxtbxPwd != null) {
				nstxtbxPwd.Dispose ();
				nstxtbxPwd = null;
			}

			if (nstxtbxRegisterConfPwd != null) {
				nstxtbxRegisterConfPwd.Dispose ();
				nstxtbxRegisterConfPwd = null;
			}

			if (nstxtbxRegisterEmail != null) {
				nstxtbxRegisterEmail.Dispose ();
				nstxtbxRegisterEmail = null;
			}

			if (nstxtbxRegisterPwd != null) {
				nstxtbxRegisterPwd.Dispose ();
				nstxtbxRegisterPwd = null;
			}

			if (nstxtbxResetPwdEmail != null) {
				nstxtbxResetPwdEmail.Dispose ();
				nstxtbxResetPwdEmail = null;
			}

			if (nsUi_chkbxRemember != null) {
				nsUi_chkbxRemember.Dispose ();
				nsUi_chkbxRemember = null;
			}

			if (nsUi_lnklblReset != null) {
				nsUi_lnklblReset.Dispose ();
				nsUi_lnklblReset = null;
			}

			if (nsvPnlContent != null) {
				nsvPnlContent.Dispose ();
				nsvPnlContent = null;
			}

			if (nsvpnlLoginRegister != null) {
				nsvpnlLoginRegister.Dispose ();
				nsvpnlLoginRegister = null;
			}

			if (nswbInvite != null) {
				nswbInvite.Dispose ();
				nswbInvite = null;
			}

			if (overLayView != null) {
				overLayView.Dispose ();
				overLayView = null;
			}

			if (pbarDedupeFull != null) {
				pbarDedupeFull.Dispose ();
				pbarDedupeFull = null;
			}

			if (pBarPhotoSingle1 != null) {
				pBarPhotoSingle1.Dispose ();
				pBarPhotoSingle1 = null;
			}

			if (pBarPhotoSingle10 != null) {
				pBarPhotoSingle10.Dispose ();
				pBarPhotoSingle10 = null;
			}

			if (pBarPhotoSingle2 != null) {
				pBarPhotoSingle2.Dispose ();
				pBarPhotoSingle2 = null;
			}

			if (pBarPhotoSingle3 != null) {
				pBarPhotoSingle3.Dispose ();
				pBarPhotoSingle3 = null;
			}

			if (pBarPhotoSingle4 != null) {
				pBarPhotoSingle4.Dispose ();
				pBarPhotoSingle4 = null;
			}

			if (pBarPhotoSingle5 != null) {
				pBarPhotoSingle5.Dispose ();
				pBarPhotoSingle5 = null;
			}

			if (pBarPhotoSingle6 != null) {
				pBarPhotoSingle6.Dispose ();
				pBarPhotoSingle6 = null;
			}

			if (pBarPhotoSingle7 != null) {
				pBarPhotoSingle7.Dispose ();
				pBarPhotoSingle7 = null;
			}

			if (pBarPhotoSingle8 != null) {
				pBarPhotoSingle8.Dispose ();
				pBarPhotoSingle8 = null;
			}

			if (pBarPhotoSingle9 != null) {
				pBarPhotoSingle9.Dispose ();
				pBarPhotoSingle9 = null;
			}

			if (pbBusyPhotoCount != null) {
				pbBusyPhotoCount.Dispose ();
				pbBusyPhotoCount = null;
			}

			if (pbBusyPhotoCount1 != null) {
				pbBusyPhotoCount1.Dispose ();
				pbBusyPhotoCount1 = null;
			}

			if (pbBusyVideoCount != null) {
				pbBusyVideoCount.Dispose ();
				pbBusyVideoCount = null;
			}

			if (pbBusyVideoCount1 != null) {
				pbBusyVideoCount1.Dispose ();
				pbBusyVideoCount1 = null;
			}

			if (pbmtoolbar != null) {
				pbmtoolbar.Dispose ();
				pbmtoolbar = null;
			}

			if (photobtn != null) {
				photobtn.Dispose ();
				photobtn = null;
			}

			if (photoGoPremium != null) {
				photoGoPremium.Dispose ();
				photoGoPremium = null;
			}

			if (photoInvitetxt != null) {
				photoInvitetxt.Dispose ();
				photoInvitetxt = null;
			}

			if (photoscroll != null) {
				photoscroll.Dispose ();
				photoscroll = null;
			}

			if (phototoolbaritem != null) {
				phototoolbaritem.Dispose ();
				phototoolbaritem = null;
			}

			if (phototxt != null) {
				phototxt.Dispose ();
				phototxt = null;
			}

			if (photoverticalscrollr != null) {
				photoverticalscrollr.Dispose ();
				photoverticalscrollr = null;
			}

			if (PlatinumIcon != null) {
				PlatinumIcon.Dispose ();
				PlatinumIcon = null;
			}

			if (platinumimg1p != null) {
				platinumimg1p.Dispose ();
				platinumimg1p = null;
			}

			if (platinumimg1v != null) {
				platinumimg1v.Dispose ();
				platinumimg1v = null;
			}

			if (platinumimg2p != null) {
				platinumimg2p.Dispose ();
				platinumimg2p = null;
			}

			if (platinumimg2v != null) {
				platinumimg2v.Dispose ();
				platinumimg2v = null;
			}

			if (pnlDedupeLimitReached != null) {
				pnlDedupeLimitReached.Dispose ();
				pnlDedupeLimitReached = null;
			}

			if (pnlDedupeView != null) {
				pnlDedupeView.Dispose ();
				pnlDedupeView = null;
			}

			if (pnlMigrateLimitReached != null) {
				pnlMigrateLimitReached.Dispose ();
				pnlMigrateLimitReached = null;
			}

			if (pnlPhotLimitReached != null) {
				pnlPhotLimitReached.Dispose ();
				pnlPhotLimitReached = null;
			}

			if (pnlVideoLimitReached != null) {
				pnlVideoLimitReached.Dispose ();
				pnlVideoLimitReached = null;
			}

			if (popupBtn != null) {
				popupBtn.Dispose ();
				popupBtn = null;
			}

			if (popupBtn1 != null) {
				popupBtn1.Dispose ();
				popupBtn1 = null;
			}

			if (popupBtnCell != null) {
				popupBtnCell.Dispose ();
				popupBtnCell = null;
			}

			if (screenimageview != null) {
				screenimageview.Dispose ();
				screenimageview = null;
			}

			if (settingsFont != null) {
				settingsFont.Dispose ();
				settingsFont = null;
			}

			if (tabBox != null) {
				tabBox.Dispose ();
				tabBox = null;
			}

			if (tempmenu != null) {
				tempmenu.Dispose ();
				tempmenu = null;
			}

			if (trailbtnPhoto != null) {
				trailbtnPhoto.Dispose ();
				trailbtnPhoto = null;
			}

			if (trailtxtPhoto != null) {
				trailtxtPhoto.Dispose ();
				trailtxtPhoto = null;
			}

			if (tweetus != null) {
				tweetus.Dispose ();
				tweetus = null;
			}

			if (txtbxiPhotoPath != null) {
				txtbxiPhotoPath.Dispose ();
				txtbxiPhotoPath = null;
			}

			if (upgaccountlink != null) {
				upgaccountlink.Dispose ();
				upgaccountlink = null;
			}

			if (vertiDedupe != null) {
				vertiDedupe.Dispose ();
				vertiDedupe = null;
			}

			if (vertiMigrate != null) {
				vertiMigrate.Dispose ();
				vertiMigrate = null;
			}

			if (vertiPhoto != null) {
				vertiPhoto.Dispose ();
				vertiPhoto = null;
			}

			if (vertiVideo != null) {
				vertiVideo.Dispose ();
				vertiVideo = null;
			}

			if (videoGoPremium != null) {
				videoGoPremium.Dispose ();
				videoGoPremium = null;
			}

			if (videoinvitetxt != null) {
				videoinvitetxt.Dispose ();
				videoinvitetxt = null;
			}

			if (videoscroll != null) {
				videoscroll.Dispose ();
				videoscroll = null;
			}

			if (videotoolbaritem != null) {
				videotoolbaritem.Dispose ();
				videotoolbaritem = null;
			}

			if (lblTest != null) {
				lblTest.Dispose ();
				lblTest = null;
			}
		}
	}
}
