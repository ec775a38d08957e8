/*
 * Checks whether a folder, or all folders nested under it, can be added for a given upload
 * service, returning a bool and sometimes showing a modal alert. checkCompatibility routes a
 * service key to a name rule (AMAZON) or to a per-folder file-count limit (FACEBOOK, SMUGMUG), and
 * accepts any other key. The count checks cap each folder at a fixed number of items: a folder
 * with exactly the limit passes and one more item fails. In the count checks any exception becomes
 * false with no alert. The name check has no alert of its own; its caller shows one for any false
 * result.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using AppKit;

namespace DravoTia
{
    public static partial class utilityFn
    {
        /// <summary>
        /// Sequential layout makes marshaling keep cbSize before dwTime, each as a 32-bit unsigned
        /// value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct LASTINPUTINFO
        {
            public uint cbSize;

            public uint dwTime;
        }

        /// <summary>
        /// Returns true only when every checked folder name passes the same rule, and stops at the
        /// first name that fails. Without subFolder it checks the directory segments of filepath.
        /// With subFolder it checks the name of each directory nested under filepath. Any exception
        /// yields false.
        /// </summary>
        public static bool CheckAmazonCompatibility(string filepath,bool subFolder)
        {
            // Only ASCII letters, underscore and dot are allowed, so digits, hyphens and accented
            // letters fail. For example, "Holiday_pics" passes and "Holiday_2020" fails.
            Regex reSp = new Regex(@"^[A-Za-z_.]+$");
            bool ret = false;
            try
            {
                if (!subFolder)
                {
                    // Paths are split on the platform's separator ('/' on macOS).
                    string dirPath = Path.GetDirectoryName(filepath);
                    // Index 0 is skipped. For "/Users/ann/Photos/a.jpg", dirPath
                    // "/Users/ann/Photos" splits to "", "Users", "ann", "Photos", and the loop
                    // checks from "Users". If GetDirectoryName returns null, Split throws and the
                    // catch returns false.
                    string[] lis = dirPath.Split(Path.DirectorySeparatorChar);

                    for (int li = 1; li < lis.Length; li++)
                    {
                        string n1 = dirPath.Split(Path.DirectorySeparatorChar)[li].ToString();
                        // An empty segment comes from a doubled or leading separator; the second
                        // segment of filepath is checked instead of the empty one.
                        if (n1 != "")
                        {
                            string s1_first = n1[0].ToString();
                            string s1_last = n1[n1.Length - 1].ToString();
                            // A name must be longer than 2 characters, have no space, not start or
                            // end with a dot, and match the regex. So "ab" fails while "ann"
                            // passes.
                            if (n1.Length > 2 && !n1.Contains(" ") && s1_first != "." && s1_last != "." && reSp.IsMatch(n1))
                            {
                                ret = true;
                            }
                            else
                            {
                                ret = false;
                                return ret;
                            }
                        }
                        else
                        {
                            // Indexing [1] throws if filepath has no separator; the catch then
                            // turns that into false.
                            n1 = filepath.Split(Path.DirectorySeparatorChar)[1].ToString();
                            string s1_first = n1[0].ToString();
                            string s1_last = n1[n1.Length - 1].ToString();
                            if (n1.Length > 2 && !n1.Contains(" ") && s1_first != "." && s1_last != "." && reSp.IsMatch(n1))
                            {
                                ret = true;
                            }
                            else
                            {
                                ret = false;
                                return ret;
                            }
                        }
                    }

                    // ret is still false here when the loop never ran. For example, the relative
                    // path "Photos/a.jpg" gives dirPath "Photos", which splits to a single
                    // segment, so the result is false.
                    if (ret)
                        return ret;
                    else
                    {
                        ret = false;
                        return ret;
                    }
                }
                else
                {
                    // Searches to any depth but never checks filepath's own name. If there are no
                    // subdirectories, ret stays false and the method returns false.
                    DirectoryInfo[] subDirs = new DirectoryInfo(filepath).GetDirectories("*.*", SearchOption.AllDirectories);
                    foreach (DirectoryInfo subDir in subDirs)
                    {
                        string n2 = subDir.Name;
                        string s2_first = subDir.Name[0].ToString();
                        string s2_last = subDir.Name[subDir.Name.Length - 1].ToString();
                        if (n2.Length > 2 && !n2.Contains(" ") && s2_first != "." && s2_last != "." && reSp.IsMatch(n2))
                        {
                            ret = true;
                        }
                        else
                        {
                            ret = false;
                            return ret;
                        }
                    }

                    if (ret)
                        return ret;
                    else
                    {
                        ret = false;
                        return ret;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A missing directory, an access error or an out-of-range index all end here as
                // false.
                return false;
            }
        }

        /// <summary>
        /// Maps a service key to its check. The match is case-sensitive, so "amazon" falls to the
        /// default and returns true.
        /// </summary>
        public static bool checkCompatibility(string filepath,bool subFolder,string service)
        {
            switch(service)
            {
                case "AMAZON":
                    {
                        bool ret_val = CheckAmazonCompatibility(filepath,subFolder);
                        if(!ret_val)
                        {
                            // Only the name check gets its alert here. The Facebook and Smugmug
                            // checks show their own alerts inside the called methods.
                            NSAlert alert = NSAlert.WithMessage("Can't add this folder for Amazon upload. Folder names is/are not compatible. Kindly correct it. Folder names should be greated than 2 chars, it should not contain space, it should not have special characters.",
                                                                 "OK", string.Empty, "", string.Empty);
                            alert.RunModal();
                        }

                        return ret_val;
                    }
                    
                // GOOGLEDRIVE and every key not listed are accepted with no filesystem access.
                case "GOOGLEDRIVE":
                       return true;

                case "FACEBOOK":
                    return CheckFacebookCompatibility(filepath, subFolder);

                case "SMUGMUG":
                    return CheckSmugmugCompatibility(filepath, subFolder);

                default:
                    return true;

            }
        }

        /// <summary>
        /// Counts the items that getFilesFromDirectory yields for one folder, or for each nested
        /// folder when subFolder is set, against a limit of 1000. Exactly 1000 passes and 1001
        /// fails.
        /// </summary>
        public static bool CheckFacebookCompatibility(string filepath, bool subFolder)
        {
            bool ret = true;
            int fileLimit = 1000;
            try
            {
                DirectoryInfo[] subDirs = null;
                DirectoryInfo di = null;
                if (subFolder)
                {
                    subDirs = new DirectoryInfo(filepath).GetDirectories("*.*", SearchOption.AllDirectories);
                }
                else
                {
                    di = new DirectoryInfo(filepath);
                }

                int fileCount = 0;
                if (subFolder)
                {
                    foreach (DirectoryInfo subDir in subDirs)
                    {
                        // The count restarts for each subfolder, so the limit applies per folder,
                        // not to the total. In this mode the files directly in filepath are not
                        // counted.
                        fileCount = 0;
                        foreach (FileInfo fi6 in getFilesFromDirectory(subDir.FullName))
                        {
                            fileCount += 1;
                            // Counting stops once the count passes the limit, so at most 1001
                            // items are enumerated per folder.
                            if (fileCount > fileLimit)
                            {
                                break;
                            }
                        }

                        if (fileCount > (fileLimit))
                        {
                            NSAlert alert = NSAlert.WithMessage("Can't add folder [" + subDir.FullName + "] for Facebook upload. Facebook only allows 1000 photos per album.",
                                                                 "OK", string.Empty, "", string.Empty);
                            alert.RunModal();
                            // Stopping at the first folder over the limit shows a single alert. It
                            // also leaves fileCount above the limit, which the final test turns
                            // into false.
                            break;
                        }
                    }
                }
                else
                {
                    fileCount = 0;
                    foreach (FileInfo fi6 in getFilesFromDirectory(di.FullName))
                    {
                        fileCount += 1;
                        if (fileCount > fileLimit)
                        {
                            break;
                        }
                    }

                    if (fileCount > (fileLimit))
                    {
                        NSAlert alert = NSAlert.WithMessage("Can't add folder [" + di.FullName + "] for Facebook upload. Facebook only allows 1000 photos per album.",
                                                                 "OK", string.Empty, "", string.Empty);
                        alert.RunModal();
                    }
                }

                // After the subfolder loop, fileCount holds the last folder counted. It can only
                // exceed the limit if the loop broke on an oversized folder.
                if (fileCount > (fileLimit))
                {
                    ret = false;
                }
            }
            catch (System.Exception ex)
            {
                // Returns false without any alert, for example when filepath does not exist.
                return false;
            }

            return ret;
        }

        /// <summary>
        /// Same per-folder counting and alert pattern as the Facebook check, with a limit of 2000:
        /// 2000 items pass and 2001 fail.
        /// </summary>
        public static bool CheckPicasaCompatibility(string filepath, bool subFolder)
        {
            bool ret = true;
            int fileLimit = 2000;
            try
            {
                DirectoryInfo[] subDirs = null;
                DirectoryInfo di = null;
                if (subFolder)
                {
                    subDirs = new DirectoryInfo(filepath).GetDirectories("*.*", SearchOption.AllDirectories);
                }
                else
                {
                    di = new DirectoryInfo(filepath);
                }
                
                int fileCount = 0;
                if (subFolder)
                {
                    foreach (DirectoryInfo subDir in subDirs)
                    {
                        fileCount = 0;
                        foreach (FileInfo fi6 in getFilesFromDirectory(subDir.FullName))
                        {
                            fileCount += 1;
                            if (fileCount > fileLimit)
                            {
                                break;
                            }
                        }

                        if (fileCount > (fileLimit))
                        {
                            NSAlert alert = NSAlert.WithMessage("Can't add folder [" + subDir.FullName + "] for Picasa upload. Picasa only allows 2000 photos per album.",
                                                                 "OK", string.Empty, "", string.Empty);
                            alert.RunModal();
                            break;
                        }
                    }
                }
                else
                {
                    fileCount = 0;
                    foreach (FileInfo fi6 in getFilesFromDirectory(di.FullName))
                    {
                        fileCount += 1;
                        if (fileCount > fileLimit)
                        {
                            break;
                        }
                    }

                    if (fileCount > (fileLimit))
                    {
                        NSAlert alert = NSAlert.WithMessage("Can't add folder [" + di.FullName + "] for Picasa upload. Picasa only allows 2000 photos per album.",
                                                                 "OK", string.Empty, "", string.Empty);
                        alert.RunModal();
                    }
                }

                if (fileCount > (fileLimit))
                {
                    ret = false;
                }
            }
            catch (System.Exception ex)
            {
                return false;
            }
            
            return ret;
        }

        /// <summary>
        /// Same per-folder counting and alert pattern, with a limit of 5000. In subfolder mode the
        /// first folder to reach 5001 items stops the loop and makes the result false.
        /// </summary>
        public static bool CheckSmugmugCompatibility(string filepath, bool subFolder)
        {
            bool ret = true;
            int fileLimit = 5000;
            try
            {
                DirectoryInfo[] subDirs = null;
                DirectoryInfo di = null;
                if (subFolder)
                {
                    subDirs = new DirectoryInfo(filepath).GetDirectories("*.*", SearchOption.AllDirectories);
                }
                else
                {
                    di = new DirectoryInfo(filepath);
                }

                int fileCount = 0;
                if (subFolder)
                {
                    foreach (DirectoryInfo subDir in subDirs)
                    {
                        fileCount = 0;
                        foreach (FileInfo fi6 in getFilesFromDirectory(subDir.FullName))
                        {
                            fileCount += 1;
                            if (fileCount > fileLimit)
                            {
                                break;
                            }
                        }

                        if (fileCount > (fileLimit))
                        {
                            NSAlert alert = NSAlert.WithMessage("Can't add folder [" + subDir.FullName + "] for Smugmug upload. Smugmug only allows 5000 photos per album.",
                                                                 "OK", string.Empty, "", string.Empty);
                            alert.RunModal();
                            break;
                        }
                    }
                }
                else
                {
                    fileCount = 0;
                    foreach (FileInfo fi6 in getFilesFromDirectory(di.FullName))
                    {
                        fileCount += 1;
                        if (fileCount > fileLimit)
                        {
                            break;
                        }
                    }

                    if (fileCount > (fileLimit))
                    {
                        NSAlert alert = NSAlert.WithMessage("Can't add folder [" + di.FullName + "] for Smugmug upload. Smugmug only allows 5000 photos per album.",
                                                                 "OK", string.Empty, "", string.Empty);
                        alert.RunModal();
                    }
                }

                // Any exception in the counting returns false from the catch, so reaching this
                // test means every counted folder was enumerated without error.
                if (fileCount > (fileLimit))
                {
                    ret = false;
                }
            }
            catch (System.Exception ex)
            {
                return false;
            }
            return ret;
        }
    }
}
