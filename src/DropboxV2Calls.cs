/*
 * Wraps single Dropbox API v2 calls as static async methods: account name and ID, space usage,
 * file download, folder listing and continuation, folder creation and file upload. Each method
 * builds its own DropboxClient from the access token and disposes it once the awaited call
 * finishes. No client or session state is shared between calls. Results come back either as the
 * SDK's own types or as small arrays whose slot order callers must know.
 */
using System;
using Foundation;
using AppKit;
using System.Threading.Tasks;
using System.Net.Http;
using System.IO;
using System.Security.Cryptography;
using Dropbox.Api;
using Dropbox.Api.Files;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Data.Common;

namespace DravoTia
{
    public static class DropboxV2Calls
    {
        public async static Task<string[]> GetCurrentAccount(string accessToken)
        {
            // Slot 0 receives the display name and slot 1 the account ID.
            string[] Details = new string[2];
            using (var dbx = new DropboxClient(accessToken))
            {
                // validateDropbox blocks on this task, on the main thread when an account is
                // added, so the rest must not wait for the main thread.
                var full = await dbx.Users.GetCurrentAccountAsync().ConfigureAwait(false);

                Details[0] = full.Name.DisplayName;
                Details[1] = full.AccountId;

            }
            return Details;
        }
        public async static Task<double[]> GetSpaceUsage(string accessToken)
        {
            // Slot 0 holds the used bytes and slot 1 the allocated bytes, both widened to double.
            // For example, 5 GB used of a 2 TB plan gives about 5.0e9 and 2.0e12.
            double[] quotadetails = new double[2];
            using (var dbx = new DropboxClient(accessToken))
            {


                var full = await dbx.Users.GetSpaceUsageAsync();
                Console.WriteLine("{0} - {1}", full.Used, full.Allocation);
                quotadetails[0] = full.Used;
                // The allocation is a union. Team accounts report the team's shared allocation and
                // individual accounts report their own.
                quotadetails[1] = full.Allocation.IsTeam ? full.Allocation.AsTeam.Value.Allocated : full.Allocation.AsIndividual.Value.Allocated;

            }
            return quotadetails;
        }
        public async static Task<byte[]> Download(string accessToken, string filePath)
        {
            using (var dbx = new DropboxClient(accessToken))
            {
                using (var response = await dbx.Files.DownloadAsync(filePath))
                {
                    // The body must be read while the response is still undisposed, which is why
                    // this await sits inside its using block.
                    return await response.GetContentAsByteArrayAsync();
                }
            }
        }
        public async static Task<ListFolderResult> ListFolder(string accessToken, string path)
        {


            using (var dbx = new DropboxClient(accessToken))
            {

                // Differs from ListFolderOnly only in its third flag. When the result reports
                // HasMore, pass its Cursor to ListFolderContinueOnly to get the next page.
                return await dbx.Files.ListFolderAsync(path, true, true, false, true, true);
               
            }
        }
        public async static Task<ListFolderResult> ListFolderOnly(string accessToken, string path)
        {

            using (var dbx = new DropboxClient(accessToken))
            {

                return await dbx.Files.ListFolderAsync(path, true, false, false, true, true);
                
            }
        }
        public async static Task<ListFolderResult> ListFolderContinueOnly(string cursor, string accessToken)
        {

            using (var dbx = new DropboxClient(accessToken))
            {

                // Fetches the next page for a cursor from an earlier listing. The cursor comes
                // first here, unlike the token-first order of the other methods.
                return await dbx.Files.ListFolderContinueAsync(cursor);
               
            }
        }

        public async static Task<CreateFolderResult> CreateFolder(string accessToken, string path)
        {
            try
            {
                using (var dbx = new DropboxClient(accessToken))
                {
                    // The leading slash is added here, so callers pass a path without one:
                    // "Backups" becomes "/Backups". The false argument turns off automatic
                    // renaming on a name clash.
                    CreateFolderArg arg = new CreateFolderArg("/" + path, false);
                    return await dbx.Files.CreateFolderV2Async(arg);

                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        public async static Task<FileMetadata> Upload(string accessToken, string folder, string fileName, string fileContent)
        {
            // fileContent is a local file path, not the data itself. The file is opened read-only,
            // and the stream stays open until the upload's await completes.
            using (FileStream fs = new FileStream(fileContent, mode: System.IO.FileMode.Open, access: FileAccess.Read))
            {
                Byte[] bytes = new Byte[fs.Length];
                using (var dbx = new DropboxClient(accessToken))
                {
                    using (var mem = new MemoryStream(bytes))
                    {

                        // Targets "/" + folder + "/" + fileName, so folder "Photos" and name
                        // "a.jpg" give "/Photos/a.jpg". Overwrite replaces any file already at
                        // that path.
                        return await dbx.Files.UploadAsync("/" + folder + "/" + fileName, WriteMode.Overwrite.Instance, body: fs);

                    }
                }
            }
        }

    }
}
