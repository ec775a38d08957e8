/*
 * Sorts local files into upload queues by checking each file's extension against what each
 * destination key accepts, for photos or for videos, and wraps each accepted file in a pbmFiles
 * entry. It also answers whether an account needs validation, by scanning the configured paths'
 * destination flags and the queued files. It converts XML to a JSON string through XmlToJSONnode,
 * and holds a background-worker pair that walks configured folders into the global photo or video
 * queue. State is shared through staticGlobalConst1: the user object's path lists and file queues,
 * byte counters, and uploadAgainRequired flags. The overload taking DoWorkEventArgs reads e.Result
 * as a bool array, which the scan worker sets from its argument before walking any folder.
 */
namespace DravoTia
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.Net.Mail;
    using System.Text;
    using System.Xml;
    using DravoTia;

    public static partial class utilityFn
    {
        // Methods

        public static bool validateFileIfFitForUpload(FileInfo finfo, pbmPath pbmPathV, List<pbmFiles> liPbmF, string uploadTo, DoWorkEventArgs e)
        {
            // pbmPathV.photoOrVideo picks the photo branch (true) or the video branch, then
            // uploadTo picks a case. When the extension fits that destination, the path's photo or
            // video count goes up, a pbmFiles entry is built, and
            // addFileAfterRetryFailedUploadCheck runs. Only when that check passes is the entry
            // appended to liPbmF and the status message refreshed from e.Result. An uploadTo key
            // with no case adds nothing. Callers see the outcome through liPbmF and the counters,
            // because every path, the catch included, returns false.
            try
            {
                // Photo branch: each case first filters by an extension helper or list, and a
                // failed filter breaks out before any counter moves.
                if (pbmPathV.photoOrVideo) 
                {
                    // Keys are compared as exact, case-sensitive strings, so a lowercase key such
                    // as "flickr" matches no case and the file is silently skipped.
                    switch (uploadTo)
                    {
                        case "GOOGLEPHOTOS":
                            if (!formatsSupportedByPicasa(finfo))
                            {
                                break;
                            }

                            // Here the count is raised after the entry is built, where the other
                            // cases raise it first. In every case it is raised before the retry
                            // check, so a file the check rejects still counts toward
                            // totalPhotoCount.
                            pbmFiles pF2 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true,
                             pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);
                            pbmPathV.totalPhotoCount++;

                            if (!addFileAfterRetryFailedUploadCheck(pF2))
                                break;

                            // The entry is added before e.Result is read. If e.Result is not a
                            // bool array with at least two entries, the cast or index throws into
                            // the catch, leaving the file already queued and counted.
                            liPbmF.Add(pF2);
                                // Index 0 and index 1 of e.Result are passed in that order to
                                // callGetPhotoStatusMessageDuring. The scan worker fills them with
                                // its logon flag and its photo flag.
                                bool[] resultUpD = (bool[])e.Result;
                                bool resultUpIsPhoto = resultUpD[0];
                                bool resultUpIsAccount = resultUpD[1];
                                staticGlobalConst1.callGetPhotoStatusMessageDuring(resultUpIsPhoto, resultUpIsAccount);
                            break;
                        
                        case "FLICKR":
                        case "PHOTOBUCKET":
                        case "PCLOUD":
                            // The extension is uppercased before comparing, so "beach.Jpeg" gives
                            // ".JPEG" and passes, while "scan.tiff" gives ".TIFF" and breaks
                            // without counting. A file with no extension has an empty Extension
                            // and fails every comparison.
                            if (!finfo.Extension.ToUpper().Equals(".JPG") && !finfo.Extension.ToUpper().Equals(".PNG") && !finfo.Extension.ToUpper().Equals(".GIF") && !finfo.Extension.ToUpper().Equals(".JPEG") && !finfo.Extension.ToUpper().Equals(".BMP"))
                            {
                                break;
                            }

                            pbmPathV.totalPhotoCount++;

                            pbmFiles pF8 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true,
                                                    pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);

                            if (!addFileAfterRetryFailedUploadCheck(pF8))
                                break;
                            
                            liPbmF.Add(pF8);

                            bool[] resultUpD_8 = (bool[])e.Result;
                            bool resultUpIsPhoto_8 = resultUpD_8[0];
                            bool resultUpIsAccount_8 = resultUpD_8[1];
                            staticGlobalConst1.callGetPhotoStatusMessageDuring(resultUpIsPhoto_8, resultUpIsAccount_8);

                            break;
                        
                        // Facebook photos go through formatsSupportedByFacebook. Past that filter,
                        // the steps match the other photo cases.
                        case "FACEBOOK":
                            if (!formatsSupportedByFacebook(finfo))
                            {
                                break;
                            }

                            pbmPathV.totalPhotoCount++;
                            
                            pbmFiles pF = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, 
                                pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);
                            
                            if (!addFileAfterRetryFailedUploadCheck(pF))
                                break;
                            
                            liPbmF.Add(pF);

                            bool[] resultUpD_1 = (bool[])e.Result;
                            bool resultUpIsPhoto_1 = resultUpD_1[0];
                            bool resultUpIsAccount_1 = resultUpD_1[1];
                            staticGlobalConst1.callGetPhotoStatusMessageDuring(resultUpIsPhoto_1, resultUpIsAccount_1);
                            break;

                        case "SMUGMUG":
                            // SmugMug photos go through formatsSupportedBySmugmugPhoto. The entry
                            // is then also screened by its dontUploadFile flag.
                            if (!formatsSupportedBySmugmugPhoto(finfo))
                            {
                                break;
                            }
                            pbmPathV.totalPhotoCount++;
                            pbmFiles pF1 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, 
                                pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);                            
                            if (!addFileAfterRetryFailedUploadCheck(pF1))
                            {
                                break;
                            }
                            // An entry that passes the retry check but has dontUploadFile set is
                            // left out of liPbmF. Its count and the status refresh below still
                            // happen.
                            if(!pF1.dontUploadFile)
                            liPbmF.Add(pF1);
                                bool[] resultUpD_2 = (bool[])e.Result;
                                bool resultUpIsPhoto_2 = resultUpD_2[0];
                                bool resultUpIsAccount_2 = resultUpD_2[1];
                                staticGlobalConst1.callGetPhotoStatusMessageDuring(resultUpIsPhoto_2, resultUpIsAccount_2);
                            break;
                        case "SKYDRIVE":
                        case "DROPBOX":
                        case "BOX":
                        case "GOOGLEDRIVE":
                        case "AMAZON":

                            // For the cloud-drive keys, an unsupported format returns false at
                            // once instead of breaking. The caller sees the same value, and no
                            // counter is touched.
                            if (formatsSupportedByGoogleDriveBoxDropboxSkydrive(finfo))
                            {
                                pbmPathV.totalPhotoCount++;
                                pbmFiles pF5 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, 
                                    pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);                                

                                if (addFileAfterRetryFailedUploadCheck(pF5))
                                {
                                    liPbmF.Add(pF5);
                                    bool[] resultUpD_3 = (bool[])e.Result;
                                    bool resultUpIsPhoto_3 = resultUpD_3[0];
                                    bool resultUpIsAccount_3 = resultUpD_3[1];
                                    staticGlobalConst1.callGetPhotoStatusMessageDuring(resultUpIsPhoto_3, resultUpIsAccount_3);
                                }

                            }
                            else
                                return false;
                            break;
                    }
                }
                else if (!pbmPathV.photoOrVideo)
                {
                    // Video branch: the accepted extensions differ by destination, and a
                    // non-matching file falls through to break with no count.
                    switch (uploadTo)
                    {
                        case "FLICKR":

                            // FLICKR accepts twelve video extensions. .FLV is not among them, so
                            // "talk.flv" is skipped here, although the general video list below
                            // would accept it.
                            if (finfo.Extension.ToUpper().Equals(".MKV") || finfo.Extension.ToUpper().Equals(".3GP") || finfo.Extension.ToUpper().Equals(".MPG") || finfo.Extension.ToUpper().Equals(".MPEG") || finfo.Extension.ToUpper().Equals(".MP4") || finfo.Extension.ToUpper().Equals(".AVI") || finfo.Extension.ToUpper().Equals(".MOV") || finfo.Extension.ToUpper().Equals(".WMV") || finfo.Extension.ToUpper().Equals(".MTS") || finfo.Extension.ToUpper().Equals(".M2TS") || finfo.Extension.ToUpper().Equals(".M2T") || finfo.Extension.ToUpper().Equals(".M4V"))
                            {
                                // totalVideoCount is raised before the retry check, so files that
                                // check rejects are still counted.
                                pbmPathV.totalVideoCount++;
                                pbmFiles pF1 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, 
                                    pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);

                                if (!addFileAfterRetryFailedUploadCheck(pF1))
                                    break;
                                liPbmF.Add(pF1);
                                bool[] resultUpD_4 = (bool[])e.Result;
                                bool resultUpIsPhoto_4 = resultUpD_4[0];
                                bool resultUpIsAccount_4 = resultUpD_4[1];
                                staticGlobalConst1.callGetPhotoStatusMessageDuring(resultUpIsPhoto_4, resultUpIsAccount_4);
                            }
                            break;

                        case "SKYDRIVE":
                        case "DROPBOX":
                        case "BOX":
                        case "GOOGLEPHOTOS":
                        case "GOOGLEDRIVE":
                        case "PHOTOBUCKET":
                        case "FACEBOOK":
                        case "YOUTUBE":
                        case "AMAZON":
                        case "PCLOUD":

                            // The general video list has thirteen extensions, .FLV included. It
                            // serves the cloud drives, GOOGLEPHOTOS, PHOTOBUCKET, FACEBOOK,
                            // YOUTUBE and PCLOUD alike.
                            if (finfo.Extension.ToUpper().Equals(".MKV") || finfo.Extension.ToUpper().Equals(".3GP") || finfo.Extension.ToUpper().Equals(".MPG") || finfo.Extension.ToUpper().Equals(".MPEG") || finfo.Extension.ToUpper().Equals(".MP4") || finfo.Extension.ToUpper().Equals(".AVI") || finfo.Extension.ToUpper().Equals(".MOV") || finfo.Extension.ToUpper().Equals(".WMV") || finfo.Extension.ToUpper().Equals(".FLV") || finfo.Extension.ToUpper().Equals(".MTS") || finfo.Extension.ToUpper().Equals(".M2TS") || finfo.Extension.ToUpper().Equals(".M2T") || finfo.Extension.ToUpper().Equals(".M4V"))
                            {
                                pbmPathV.totalVideoCount++;
                                pbmFiles pF1 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true,
                                    pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);

                                if (!addFileAfterRetryFailedUploadCheck(pF1))
                                    break;
                                
                                liPbmF.Add(pF1);

                                bool[] resultUpD_5 = (bool[])e.Result;
                                bool resultUpIsPhoto_5 = resultUpD_5[0];
                                bool resultUpIsAccount_5 = resultUpD_5[1];
                                staticGlobalConst1.callGetPhotoStatusMessageDuring(resultUpIsPhoto_5, resultUpIsAccount_5);

                                }
                            break;

                        case "SMUGMUG":
                            // The SmugMug list leaves out .M2TS and .M2T, so "race.m2ts" breaks
                            // with no count even though the general list would accept it.
                            if (finfo.Extension.ToUpper().Equals(".MKV") || finfo.Extension.ToUpper().Equals(".3GP") || finfo.Extension.ToUpper().Equals(".MPG") || finfo.Extension.ToUpper().Equals(".MPEG") || finfo.Extension.ToUpper().Equals(".MP4") || finfo.Extension.ToUpper().Equals(".AVI") || finfo.Extension.ToUpper().Equals(".MOV") || finfo.Extension.ToUpper().Equals(".WMV") || finfo.Extension.ToUpper().Equals(".FLV") || finfo.Extension.ToUpper().Equals(".MTS") || finfo.Extension.ToUpper().Equals(".M4V"))
                            {
                                pbmPathV.totalVideoCount++;
                                pbmFiles pF2 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true,
                                    pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);

                                if (addFileAfterRetryFailedUploadCheck(pF2))
                                {
                                    // As with SmugMug photos, a flagged entry is not queued, but
                                    // the status refresh still runs once the retry check passes.
                                    if (!pF2.dontUploadFile)
                                        liPbmF.Add(pF2);
                                    bool[] resultUpD_6 = (bool[])e.Result;
                                    bool resultUpIsPhoto_6 = resultUpD_6[0];
                                    bool resultUpIsAccount_6 = resultUpD_6[1];
                                    staticGlobalConst1.callGetPhotoStatusMessageDuring(resultUpIsPhoto_6, resultUpIsAccount_6);
                                }
                            }
                            break;
                    }

                }

                return false;
            }
            catch (Exception exp)
            {
                // The log text joins the message, the full exception text and the stack trace with
                // " > ". The exception object is also passed along.
                pushExeptionDataToLogentires(exp.Message.ToString() + " > " + exp.ToString() + " > " + exp.StackTrace.ToString(), exp);
                return false;
            }
        }

        

        public static bool validateFileIfFitForUpload(FileInfo finfo, pbmPath pbmPathV, List<pbmFiles> liPbmF, string uploadTo)
        {
            // Applies the same extension filters as the overload above, but never touches
            // totalPhotoCount or totalVideoCount and never reads a worker's result. Use it where
            // no DoWorkEventArgs exists. In the photo branch PCLOUD sits with the cloud drives, so
            // it is filtered by formatsSupportedByGoogleDriveBoxDropboxSkydrive rather than the
            // five-extension list. This overload also returns false on every path, so the effect
            // is visible only through liPbmF.
            try
            {
               if (pbmPathV.photoOrVideo == true) 
               {
                    switch (uploadTo)
                    {
                        case "GOOGLEPHOTOS":
                            if (!formatsSupportedByPicasa(finfo))
                            {
                                break;
                            }

                            pbmFiles pF2 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true,
                             pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);

                            if (!addFileAfterRetryFailedUploadCheck(pF2))
                                break;

                            liPbmF.Add(pF2);
                            break;
                        
                        case "FLICKR":
                        case "PHOTOBUCKET":
                            // FLICKR and PHOTOBUCKET photos must be .JPG, .PNG, .GIF, .JPEG or
                            // .BMP, compared after uppercasing.
                            if (!finfo.Extension.ToUpper().Equals(".JPG") && !finfo.Extension.ToUpper().Equals(".PNG") && !finfo.Extension.ToUpper().Equals(".GIF") && !finfo.Extension.ToUpper().Equals(".JPEG") && !finfo.Extension.ToUpper().Equals(".BMP"))
                            {
                                break;
                            }

                            pbmFiles pF8 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true,
                                                    pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);

                         
                            if (!addFileAfterRetryFailedUploadCheck(pF8))
                                break;

                            liPbmF.Add(pF8);

                            break;
                        
                        case "FACEBOOK":
                            if (!formatsSupportedByFacebook(finfo))
                            {
                                break;
                            }

                            pbmFiles pF = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, 
                                pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);
                            
                            if (!addFileAfterRetryFailedUploadCheck(pF))
                                break;
                            
                            liPbmF.Add(pF);
                            break;

                        case "SMUGMUG":
                            if (!formatsSupportedBySmugmugPhoto(finfo))
                            {
                                break;
                            }

                            pbmFiles pF1 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, 
                                pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);

                            // The entry must pass the retry check and must not carry
                            // dontUploadFile before it is queued.
                            if (addFileAfterRetryFailedUploadCheck(pF1))
                            {       if(!pF1.dontUploadFile)
                                    liPbmF.Add(pF1);
                            }
                            break;
                        case "SKYDRIVE":
                        case "DROPBOX":
                        case "BOX":
                        case "GOOGLEDRIVE":
                        case "AMAZON":
                        case "PCLOUD":
                            // An unsupported format returns false directly. An accepted file is
                            // queued only if the retry check passes.
                            if (formatsSupportedByGoogleDriveBoxDropboxSkydrive(finfo))
                            {
                                pbmFiles pF5 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true, 
                                    pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);                                
                                
                                if (addFileAfterRetryFailedUploadCheck(pF5))
                                {
                                    liPbmF.Add(pF5);
                                }
                            }
                            else
                                return false;
                            break;
                    }
                }
                else if (pbmPathV.photoOrVideo == false)
                {
                    switch (uploadTo)
                    {
                       
                        case "GOOGLEPHOTOS":
                        case "SKYDRIVE":
                        case "DROPBOX":
                        case "BOX":
                        case "FLICKR":
                        case "GOOGLEDRIVE":
                        case "PHOTOBUCKET":
                        case "FACEBOOK":
                        case "AMAZON":
                        case "YOUTUBE":
                        case "PCLOUD":
                            // GOOGLEPHOTOS and eleven other keys share the thirteen-extension
                            // video list here, .FLV included.
                            if (finfo.Extension.ToUpper().Equals(".MKV") || finfo.Extension.ToUpper().Equals(".3GP") || finfo.Extension.ToUpper().Equals(".MPG") || finfo.Extension.ToUpper().Equals(".MPEG") || finfo.Extension.ToUpper().Equals(".MP4") || finfo.Extension.ToUpper().Equals(".AVI") || finfo.Extension.ToUpper().Equals(".MOV") || finfo.Extension.ToUpper().Equals(".WMV") || finfo.Extension.ToUpper().Equals(".FLV") || finfo.Extension.ToUpper().Equals(".MTS") || finfo.Extension.ToUpper().Equals(".M2TS") || finfo.Extension.ToUpper().Equals(".M2T") || finfo.Extension.ToUpper().Equals(".M4V"))
                            {
                                pbmFiles pF1 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true,
                                    pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);

                                if (!addFileAfterRetryFailedUploadCheck(pF1))
                                    break;
                                
                                liPbmF.Add(pF1);
                            }
                            break;

                        case "SMUGMUG":
                            // SmugMug videos use the shorter list without .M2TS and .M2T, then the
                            // same dontUploadFile screen as photos.
                            if (finfo.Extension.ToUpper().Equals(".MKV") || finfo.Extension.ToUpper().Equals(".3GP") || finfo.Extension.ToUpper().Equals(".MPG") || finfo.Extension.ToUpper().Equals(".MPEG") || finfo.Extension.ToUpper().Equals(".MP4") || finfo.Extension.ToUpper().Equals(".AVI") || finfo.Extension.ToUpper().Equals(".MOV") || finfo.Extension.ToUpper().Equals(".WMV") || finfo.Extension.ToUpper().Equals(".FLV") || finfo.Extension.ToUpper().Equals(".MTS") || finfo.Extension.ToUpper().Equals(".M4V"))
                            {
                                pbmFiles pF2 = new pbmFiles(uploadTo, finfo.FullName, pbmPathV.photoOrVideo, true,
                                    pbmPathV.uploadInFolder, getDefaultUserId(uploadTo), false, extractTreeStructure(pbmPathV, finfo), pbmPathV.lPathPhotoId,pbmPathV);

                                if (addFileAfterRetryFailedUploadCheck(pF2))
                                {
                                    if (!pF2.dontUploadFile)
                                        liPbmF.Add(pF2);
                                }
                            }
                            break;
                    }
                }

                return false;
            }
            catch (Exception exp)
            {
                pushExeptionDataToLogentires(exp.Message.ToString() + " > " + exp.ToString() + " > " + exp.StackTrace.ToString(), exp);
                return false;
            }
        }

        

        

        public static bool validationRequired(List<pbmFiles> pbmFls, string accountTypeL)
        {
            // Returns at the first queued file whose uploadTo equals accountTypeL by exact,
            // case-sensitive ==. An empty list returns false.
            foreach (pbmFiles pF in pbmFls)
            {
                if (pF.uploadTo == accountTypeL)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool validationRequired(List<pbmFiles> pbmFls, TokenCl tc)
        {

            // Same scan keyed by tc.accountType. tc is only dereferenced inside the loop, so an
            // empty list with a null tc still returns false rather than throwing.
            foreach (pbmFiles pF in pbmFls)
            {
                if (pF.uploadTo == tc.accountType)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool validationRequired(bool photoOrvideo, TokenCl tc, List<pbmFiles> pbmFls)
        {

            // photoOrvideo picks which global path list to scan: photo paths for true, video paths
            // for false.
            List<pbmPath> liPath = new List<pbmPath>();
            if (photoOrvideo)
                liPath = staticGlobalConst1.pbmUserObj.lipathPhoto;
            else
                liPath = staticGlobalConst1.pbmUserObj.lipathVideo;


            foreach (pbmPath pI in liPath)
            {
                // Only fullPath is uppercased; accountType is used as it stands. A path matches
                // only when its uppercased text equals an account type that is itself uppercase.
                if (pI.fullPath.ToUpper() == tc.accountType)
                {
                    return true;
                }
                // Each known account key maps to one uploadIn flag on the path, and any path with
                // that flag set answers true. YOUTUBE and AMAZON have no case, so for them only
                // the fullPath match or the queued-file scan below can return true.
                switch (tc.accountType)
                { 
                    case "FLICKR":
                        if (pI.uploadInFlickr)
                            return true;
                        break;
                    case "GOOGLEPHOTOS":
                        if (pI.uploadInPicasa)
                            return true;
                        break;
                    case "SMUGMUG":
                        if (pI.uploadInSmugmug)
                            return true;
                        break;
                    case "SKYDRIVE":
                        if (pI.uploadInSkydrive)
                            return true;
                        break;
                    case "DROPBOX":
                        if (pI.uploadInDropbox)
                            return true;
                        break;
                    case "BOX":
                        if (pI.uploadInBox)
                            return true;
                        break;
                    case "GOOGLEDRIVE":
                        if (pI.uploadInGoogleDrive)
                            return true;
                        break;
                    case "FACEBOOK":
                        if (pI.uploadInFacebook)
                            return true;
                        break;
                    case "PHOTOBUCKET":
                        if (pI.uploadInPhotobucket)
                            return true;
                        break;
                    case "PCLOUD":
                        if (pI.uploadInPcloud)
                            return true;
                        break;
                }

            }

            // If no configured path asks for this account, the queued files decide, with the same
            // exact comparison as the two overloads above.
            foreach (pbmFiles pF in pbmFls)
            {
                if (pF.uploadTo == tc.accountType)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool validationRequiredMigrate(TokenCl tc, List<pbmFiles> pbmFls)
        {

            List<pbmPath> liPath = new List<pbmPath>();
            // Only the migrate path list is read. Photo and video paths play no part here.
            liPath = staticGlobalConst1.pbmUserObj.lipathMigrate;    


            foreach (pbmPath pI in liPath)
            {
               
                // Unlike validationRequired, there is no fullPath comparison here. An account type
                // outside the ten cases falls through every path and ends at false.
                switch (tc.accountType)
                { 
                    case "FLICKR":
                        if (pI.uploadInFlickr)
                            return true;
                        break;
                    case "GOOGLEPHOTOS":
                        if (pI.uploadInPicasa)
                            return true;
                        break;
                    case "SMUGMUG":
                        if (pI.uploadInSmugmug)
                            return true;
                        break;
                    case "SKYDRIVE":
                        if (pI.uploadInSkydrive)
                            return true;
                        break;
                    case "DROPBOX":
                        if (pI.uploadInDropbox)
                            return true;
                        break;
                    case "BOX":
                        if (pI.uploadInBox)
                            return true;
                        break;
                    case "GOOGLEDRIVE":
                        if (pI.uploadInGoogleDrive)
                            return true;
                        break;
                    case "FACEBOOK":
                        if (pI.uploadInFacebook)
                            return true;
                        break;
                    case "PHOTOBUCKET":
                        if (pI.uploadInPhotobucket)
                            return true;
                        break;
                    case "PCLOUD":
                        if (pI.uploadInPcloud)
                            return true;
                        break;
                }

            }

            return false;
        }

        public static bool validationRequiredPhotoUrl(bool photoOrvideo, TokenCl tc)
        {
            List<pbmPath> liPath = new List<pbmPath>();
            // Reads the migrate path list, the same one validationRequiredMigrate scans.
            liPath = staticGlobalConst1.pbmUserObj.lipathMigrate;    


            foreach (pbmPath pI in liPath)
            {
                // The match is a case-insensitive substring, so any account type containing
                // "instagram", such as "INSTAGRAM_X", answers true for the first path with any of
                // the ten listed flags set. The ten flags include uploadInMyComputer and do not
                // include uploadInPcloud.
                if (tc.accountType.ToUpper().Contains("INSTAGRAM"))
                {
                    if (pI.uploadInBox || pI.uploadInDropbox || pI.uploadInFacebook || pI.uploadInFlickr || pI.uploadInGoogleDrive || pI.uploadInMyComputer || pI.uploadInPhotobucket || pI.uploadInPicasa || pI.uploadInSkydrive || pI.uploadInSmugmug)
                        return true;
                }
                // Both sides are uppercased here, so "c:\pics" and "C:\PICS" match. tc.accountType
                // must be non-null once the list has entries, because ToUpper is called on it.
                if (pI.fullPath.ToUpper() == tc.accountType.ToUpper())
                {
                    if (pI.uploadInBox || pI.uploadInDropbox || pI.uploadInFacebook || pI.uploadInFlickr || pI.uploadInGoogleDrive || pI.uploadInMyComputer || pI.uploadInPhotobucket || pI.uploadInPicasa || pI.uploadInSkydrive || pI.uploadInSmugmug)
                        return true;
                }
            }

            return false;
        }

        public static void WriteToLogentries(string service_Token, string LogText)
        {
        }

        public static string XmlToJSON(string xml)
        {
            // LoadXml throws XmlException on malformed text. Nothing here catches it, so the
            // exception reaches the caller before any JSON is built.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return XmlToJSON(doc);
        }
        public static string XmlToJSON(XmlDocument xmlDoc)
        {
            // The JSON is built by appending text: an opening "{ ", whatever XmlToJSONnode writes
            // for the root element, then a closing "}".
            StringBuilder sbJSON = new StringBuilder();
            sbJSON.Append("{ ");
            XmlToJSONnode(sbJSON, xmlDoc.DocumentElement, true);
            sbJSON.Append("}");
            return sbJSON.ToString();
        }


        private static void bgwGetFilesToUpload_DoWorkOLD(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The argument array carries the logon flag at index 0 and the photo flag at index
                // 1. The completed handler reads index 2, so the array passed to RunWorkerAsync
                // needs at least three entries.
                bool[] values = (bool[])e.Argument;
                bool logonno = values[0];
                bool isPhoto = values[1];




                // The argument array becomes e.Result before any work is done. That lets the early
                // return below report the flags, and lets code reading e.Result during the scan
                // find them at indexes 0 and 1.
                e.Result = values;
                // When not logged on, the worker stops here. Queues and byte counters stay as they
                // were.
                if (!logonno)
                {
                    return;
                }

                List<pbmPath> lipath;                
                List<pbmFiles> li;

                // The photo flag picks which path list, byte counters and queue to reset. li
                // refers to the same List object as the global queue, so each entry appears in the
                // global queue as soon as it is added.
                if (isPhoto)
                {
                    lipath = staticGlobalConst1.pbmUserObj.lipathPhoto;
                    staticGlobalConst1.bytesQueuedPhoto = 0;
                    staticGlobalConst1.bytesUploadedPhoto = 0;
                    staticGlobalConst1.pbmUserObj.liFilesPhoto.Clear();
                    li = staticGlobalConst1.pbmUserObj.liFilesPhoto;
                }
                else
                {
                    lipath = staticGlobalConst1.pbmUserObj.lipathVideo;
                    staticGlobalConst1.bytesQueuedVideo = 0;
                    staticGlobalConst1.bytesUploadedVideo = 0;
                    staticGlobalConst1.pbmUserObj.liFilesVideo.Clear();
                    li = staticGlobalConst1.pbmUserObj.liFilesVideo;
                }

                #region Loop through all the directories
                foreach (pbmPath pp in lipath)
                {
                    // Both per-path counts are zeroed before the path is rescanned, so they
                    // reflect only this pass.
                    pp.totalVideoCount = pp.totalPhotoCount = 0;

                    // On cancellation the result grows a third entry set to true. The completed
                    // handler takes that as a request to start a fresh scan with the same flags.
                    if (bgwGetFilesToUpload.CancellationPending)
                    {
                        e.Result = new bool[] { logonno, isPhoto, true };
                        return;
                    }

                    // A maxUploadCount of -1 means no limit. With a limit of 200 and 200 files
                    // queued, the matching uploadAgainRequired flag is set and the walk over the
                    // remaining paths stops.
                    if (li.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                    {
                        if (isPhoto)
                        {
                            staticGlobalConst1.uploadAgainRequiredPhoto = true;
                        }
                        else staticGlobalConst1.uploadAgainRequiredVideo = true;
                        break;
                    }
                    // The root folder of each path is processed before its subfolders.
                    processAndAddFiles(pp, li, isPhoto, e);

                    // autoAddSubfolder is checked first, so a path with both flags set uses every
                    // subdirectory and never reads the stored subfolder rows.
                    if (pp.autoAddSubfolder)
                    {
                        #region auto add subfolders
                        if (li.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                        {
                            if (isPhoto)
                            {
                                staticGlobalConst1.uploadAgainRequiredPhoto = true;
                            }
                            else staticGlobalConst1.uploadAgainRequiredVideo = true;

                            break;
                        }
                        // A null array from getAllSubdirectoriesFromDirectory skips the subfolder
                        // pass without error.
                        DirectoryInfo[] dirs = getAllSubdirectoriesFromDirectory(pp.fullPath);

                        if (dirs != null)
                        {
                            try
                            {
                                // Each folder has its own try, and errors in it are ignored so the
                                // remaining folders still run. The outer try covers the
                                // enumeration itself.
                                foreach (DirectoryInfo finfoFolders in dirs)
                                {
                                    try
                                    {
                                        if (bgwGetFilesToUpload.CancellationPending)
                                        {
                                            e.Result = new bool[] { logonno, isPhoto, true };
                                            return;
                                        }

                                        if (!finfoFolders.Exists)
                                            continue;

                                        // This break leaves only the folder loop. The limit check
                                        // at the top of the path loop then ends the walk on the
                                        // next path.
                                        if (li.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                                        {
                                            if (isPhoto)
                                            {
                                                staticGlobalConst1.uploadAgainRequiredPhoto = true;
                                            }
                                            else staticGlobalConst1.uploadAgainRequiredVideo = true;

                                            break;
                                        }

                                        // The child path is built from the parent pbmPath and the
                                        // folder, and fullPathParent records the configured root
                                        // it came from.
                                        pbmPath pp1 = new pbmPath(pp, finfoFolders, finfoFolders.Name);
                                        pp1.fullPathParent = pp.fullPath;

                                        processAndAddFiles(pp1, li, isPhoto, e);

                                    }
                                    catch (Exception Exc) { }
                                }
                            }
                            catch (Exception Exc) { }
                        }
                        #endregion
                    }
                    else if (pp.uploadSubfolders)
                    {
                        #region upload subfolders 

                        if (bgwGetFilesToUpload.CancellationPending)
                        {
                            e.Result = new bool[] { logonno, isPhoto, true };
                            return;
                        }

                        if (li.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                        {
                            if (isPhoto)
                            {
                                staticGlobalConst1.uploadAgainRequiredPhoto = true;
                            }
                            else staticGlobalConst1.uploadAgainRequiredVideo = true;

                            break;
                        }

                        // Stored subfolders come from the SQLite table for this path's id. Single
                        // quotes are doubled so the id stays inside the SQL literal, so an id such
                        // as a'b becomes 'a''b'. A null id becomes an empty string through the +
                        // "" concatenation.
                        foreach (DataRow dr in pbmSqliteHelper.readerQuery("select * from lPathSubfolderPhoto WHERE lPathPhotoId ='" + (pp.lPathPhotoId + "").Replace("'", "''") + "'").Tables[0].Rows)
                        {
                            if (bgwGetFilesToUpload.CancellationPending)
                            {
                                e.Result = new bool[] { logonno, isPhoto, true };
                                return;
                            }

                            // The fullPathSubfolder column gives the folder to scan, and folders
                            // that no longer exist are skipped.
                            DirectoryInfo diFolder = new DirectoryInfo(dr["fullPathSubfolder"].ToString()); ;

                            if (!diFolder.Exists)
                                continue;

                            pbmPath pp1 = new pbmPath(pp, diFolder, diFolder.Name);

                            if (li.Count >= staticGlobalConst1.pbmUserObj.maxUploadCount && staticGlobalConst1.pbmUserObj.maxUploadCount != -1)
                            {
                                if (isPhoto)
                                {
                                    staticGlobalConst1.uploadAgainRequiredPhoto = true;
                                }
                                else staticGlobalConst1.uploadAgainRequiredVideo = true;

                                // This break ends only the loop over stored rows. The next path's
                                // limit check then stops the outer walk.
                                break;
                            }

                            processAndAddFiles(pp1, li, isPhoto, e);
                        }
                        #endregion
                    }
                }

                // The queue is assigned back to the global slot it was read from, so the global
                // queue holds this pass's files.
                if (isPhoto)
                {
                    staticGlobalConst1.pbmUserObj.liFilesPhoto = li;
                }
                else staticGlobalConst1.pbmUserObj.liFilesVideo = li;

                #endregion
            }
            catch (Exception exp)
            {
                // Exceptions are logged and swallowed. e.Result keeps the last array set, so the
                // completed handler still runs with those flags.
                pushExeptionDataToLogentires(exp.Message.ToString() + " > " + exp.ToString() + " > " + exp.StackTrace.ToString(), exp);
            }
        }

        private static void bgwGetFilesToUpload_RunWorkerCompletedOLD(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // e.Result is the array DoWork left: the argument array, or the three-entry array
                // set on cancellation. Index 2 must exist, or the read throws into the catch and
                // is only logged.
                bool[] resultUp = (bool[])e.Result;
                bool resultUpIsLoggedIn = resultUp[0];
                bool resultUpIsPhoto = resultUp[1];

                // A cancelled scan restarts with the same logon and photo flags and index 2
                // cleared. The restart repeats each time a run is cancelled, until a run finishes
                // without cancellation.
                if (resultUp[2])
                {
                    bgwGetFilesToUpload.RunWorkerAsync(new bool[] { resultUpIsLoggedIn, resultUpIsPhoto, false });
                }
                else
                {
                    // Only a scan that finished without cancellation reaches the final status
                    // message, called with the logon flag and the photo flag.
                    staticGlobalConst1.callGetPhotoStatusMessageAfter(resultUpIsLoggedIn, resultUpIsPhoto);
                }
            }
            catch (Exception exp)
            { pushExeptionDataToLogentires(exp.Message.ToString() + " > " + exp.ToString() + " > " + exp.StackTrace.ToString(), exp); }
        }
    }
}
