/*
 * Handles the Facebook side of the token class: creating the Graph client, reading the account's
 * albums, collecting every photo, video and tagged-photo URL, uploading a local file, and
 * finishing the local part of a dedupe. The listing method pages through albums, each album's
 * photos, videos and tagged photos, and passes each item to insertHttpUrlInDb; in "MIGRATEMAN"
 * mode it only adds per-album counts to liMigrateMan. Shared state sits in staticGlobalConst1
 * (fbClient1, the pause flags on pbmUserObj, liMigrateMan), plus facebookPhotoDeduped and
 * stopWaitHandle1, which the delete callback writes. The dedupe step always updates a pbmHttpUrl
 * row before copying it into pbmHttpUrlDeduped, so the copy carries the new flags.
 */
#region using

using Facebook;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
#endregion

namespace DravoTia.belsaRen
{
	public static partial class pbmServiceTokenRelated
	{
		#region facebook specific
		#region facebook dedupePhoto

		/// <summary>
		/// Handler for an asynchronous delete. The flag becomes true only when the call was neither
		/// cancelled nor failed, but stopWaitHandle1 is signalled in every case, so a waiting
		/// thread is always released. The flag is written before Set, so a waiter that reads it
		/// after the wait sees this result.
		/// </summary>
		private static void facebookClient_DeleteCompleted(object sender, FacebookApiEventArgs e)
		{
			if (!e.Cancelled && e.Error == null)
			{
				facebookPhotoDeduped = true;
			}

			stopWaitHandle1.Set();
		}

		/// <summary>
		/// Builds a quoted SQL literal by doubling each single quote; null becomes an empty
		/// literal. Example: O'Neil becomes 'O''Neil'.
		/// </summary>
		private static string quoteSqlValue(string value)
		{
			return "'" + (value ?? "").Replace("'", "''") + "'";
		}

		/// <summary>
		/// Finishes dedupe for one local file and records the outcome for pbmHttpUrlId. When
		/// dedupeDeleteUpload is false, the file is first copied to its parent directory and
		/// deleted only if that copy succeeded. When it is true, the file is deleted directly.
		/// Every path sets dedupeProcessed and then copies the row into pbmHttpUrlDeduped with
		/// INSERT ... SELECT. The UPDATE must run first, or the copied row would keep the old
		/// flags.
		/// </summary>
		private static void dedupeFolderPhoto(string pbmHttpUrlId, pbmFiles pbmFileTemp)
		{
			// Start time for the duration that finally appends.
			DateTime dt11 = DateTime.Now;
			try
			{
				if (!staticGlobalConst1.pbmUserObj.dedupeDeleteUpload)
				{
					if (utilityFn.copyFileToParentDirectory(pbmFileTemp.fullPath))
					{
						pbmFileTemp.responseString += " > upload selected, upload successful > ";
						utilityFn.deleteFile(pbmFileTemp.fullPath);
						pbmFileTemp.responseString += " > delete successful > ";
						// deDuped is set to '1' only on paths where the file was deleted. Failure
						// paths set dedupeProcessed and write a comment instead.
						pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  deDuped = '1', dedupeProcessed = '1' WHERE pbmHttpUrlId = " +
																 quoteSqlValue(pbmHttpUrlId));
						pbmSqliteHelper.insertDeleteUpdateQuery(
								"INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " +
								quoteSqlValue(pbmHttpUrlId) + "");
					}
					else
					{
						// The accumulated responseString becomes the row's comment, with its
						// quotes doubled by hand because it sits inside the literal.
						pbmFileTemp.responseString += " > upload not successful > ";
						pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  comment = '" +
																 pbmFileTemp.responseString.Replace("'", "''") +
																 "', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " +
																 quoteSqlValue(pbmHttpUrlId));
						pbmSqliteHelper.insertDeleteUpdateQuery(
								"INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " +
								quoteSqlValue(pbmHttpUrlId) + "");
						// This return still runs the finally block, so times, duration and the
						// checksum worker are handled for a failed copy too.
						return;
					}
				}
				else
				{
					pbmFileTemp.responseString += " > upload not selected > ";
					utilityFn.deleteFile(pbmFileTemp.fullPath);
					pbmFileTemp.responseString += " > delete successful > ";
					pbmSqliteHelper.insertDeleteUpdateQuery(
							"UPDATE  pbmHttpUrl SET  deDuped = '1', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " +
							quoteSqlValue(pbmHttpUrlId) + "");
					pbmSqliteHelper.insertDeleteUpdateQuery("INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " +
																 quoteSqlValue(pbmHttpUrlId));
					// Within this method, updateDedupeCounter is called only on this delete-only
					// branch.
					updateDedupeCounter(pbmFileTemp);
				}
			}
			catch (Exception ex)
			{
				// The exception message is stored as the row comment, with quotes doubled because
				// it is concatenated directly into the statement.
				pbmSqliteHelper.insertDeleteUpdateQuery("UPDATE  pbmHttpUrl SET  comment = '" + ex.Message.ToString().Replace("'", "''") +
														 "', dedupeProcessed = '1'  WHERE pbmHttpUrlId = " + quoteSqlValue(pbmHttpUrlId));
				pbmSqliteHelper.insertDeleteUpdateQuery(
					"INSERT INTO pbmHttpUrlDeduped Select * FROM pbmHttpUrl WHERE pbmHttpUrlId = " + quoteSqlValue(pbmHttpUrlId) + "");
				// The text " >  delete not successful " is what the finally block searches for to
				// mark the file as failed.
				pbmFileTemp.responseString = pbmFileTemp.responseString + " >  delete not successful " + ex;
				utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
			}
			finally
			{
				try
				{
					// uploadStatusPassOrFail is cleared only when the catch above appended "delete
					// not successful". Otherwise its earlier value stays.
					if (pbmFileTemp.responseString.Contains("delete not successful"))
					{
						pbmFileTemp.uploadStatusPassOrFail = false;
					}
					// End time and duration are appended with a "> " separator, not replaced, so
					// repeated attempts build up a list. Example: a 2.5-second run adds "2.5> ".
					pbmFileTemp.uploadEndTime = pbmFileTemp.uploadEndTime + DateTime.Now + "> ";
					pbmFileTemp.uploadDuration = pbmFileTemp.uploadDuration + DateTime.Now.Subtract(dt11).TotalSeconds + "> ";
					// Checksum saving runs on a BackgroundWorker with pbmFileTemp as its argument,
					// so this method returns without waiting for it. The empty catch keeps any
					// failure here from escaping the finally block.
					var bgw = new BackgroundWorker();
					bgw.DoWork += bgwSaveChecksumInfoLocalAndRemote_DoWork;
					bgw.RunWorkerCompleted += bgwSaveChecksumInfoLocalAndRemote_RunWorkerCompleted;
					bgw.RunWorkerAsync(pbmFileTemp);
				}
				catch (Exception)
				{
				}
			}
		}
		#endregion dedupePhoto

		/// <summary>
		/// Replaces the shared staticGlobalConst1.fbClient1 with a client built from this token.
		/// Errors are logged and then rethrown to the caller.
		/// </summary>
		private static void initializeFacebookTokenReqBeforeValidateEtc(TokenCl tc)
		{
			try
			{
				staticGlobalConst1.fbClient1 = new FacebookClient(tc.auth_Token);
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
				throw ex;
			}
		}

		/// <summary>
		/// Rebuilds tc.objAlbums from the account's Facebook albums; each album path is its name.
		/// </summary>
		private static void loadFacebookAlbumClass(TokenCl tc)
		{
			// The list is cleared before the request, so an exception from Get or Parse leaves it
			// empty or partly filled. Only the albums in this single response are read, and no
			// paging link is followed.
			tc.objAlbums.Clear();
			var httpRes = JObject.Parse(new FacebookClient(tc.auth_Token).Get("https://graph.facebook.com/me/albums?fields=count,name,id").ToString());
			int i = 1;
			int Ctemp = httpRes["data"].Count();
			foreach (var va in httpRes["data"])
			{
				pbmAlbums pa = new pbmAlbums(va["name"].ToString(), va["id"].ToString(), "", "True", false, "");
				pa.albumPath.Add(pa.albumName);
				tc.objAlbums.Add(pa);
				// Progress text counts from 1. Example: the third of ten albums reports "[3 of
				// 10]".
				staticGlobalConst1.updateMessageForActivity("[" + pa.albumName + "] album found in " + tc.accountType + ". [" + i + " of " + Ctemp.ToString() + "]");
				i = i + 1;
			}
		}

		/// <summary>
		/// Lists the Facebook albums in dictlAlbumsMigrate by upper-case name with their photo count;
		/// names that differ only by case count as one album.
		/// </summary>
		private static void loadFacebookAlbumMigrate(TokenCl tc)
		{
			var httpRes = JObject.Parse(new FacebookClient(tc.auth_Token).Get("https://graph.facebook.com/me/albums?fields=count,name,id").ToString());
			foreach (var va in httpRes["data"])
			{
				// The dictionary is not cleared here, so this check skips keys already present
				// from an earlier call or from a case-only duplicate; the first count seen wins.
				// Without it, Add would throw on a repeated key.
				if (!tc.dictlAlbumsMigrate.ContainsKey(va["name"].ToString().ToUpper()))
				{
					tc.dictlAlbumsMigrate.Add(va["name"].ToString().ToUpper(), va["count"].ToString() + " photos");
				}
			}
		}

		/// <summary>
		/// Collects every photo and video URL for the account in four passes, in this order: albums
		/// on the first page, albums on later pages, videos, then tagged photos. Each pass follows
		/// the paging "next" links. migrateDedupe is compared to "MIGRATE" case-sensitively but to
		/// "MIGRATEMAN" after ToUpper. So "migrateman" still switches to count-only mode, while
		/// "migrate" skips the MIGRATE-only pause checks. Errors on single items are logged and
		/// skipped. An error outside those blocks is logged and rethrown.
		/// </summary>
		private static void loadFacebookPhotoHttpUrls(TokenCl tc, string migrateDedupe)
		{
			try
			{
				// Two clients with the same token: the first fetches album lists, videos and
				// tagged photos, the second fetches each album's photo list.
				var facebookClient1 = new FacebookClient(tc.auth_Token);

				var facebookClient11 = new FacebookClient(tc.auth_Token);
				var url =
					"https://graph.facebook.com/me/albums?fields=count,name,id,created_time";

				var httpRes1 = facebookClient1.Get(url);
				var httpRes = JObject.Parse(httpRes1.ToString());

				tc.liPhotos.Clear();

				#region photos Albums

				foreach (var va in httpRes["data"])
				{
					try
					{
						// These returns leave the whole method, not just the loop, so no later
						// pass runs once a pause flag is set. In MIGRATE mode, either pauseMigrate
						// or pauseDedupe stops the walk.
						if ((staticGlobalConst1.pbmUserObj.pauseUpload))
						{
							return;
						}

						if (migrateDedupe == "MIGRATE")
						{
							if ((staticGlobalConst1.pbmUserObj.pauseMigrate))
							{
								return;
							}

							if ((staticGlobalConst1.pbmUserObj.pauseDedupe))
							{
								return;
							}
						}

						// Albums without a count are skipped. A non-object entry makes the cast
						// throw, and the catch below logs it and moves on to the next album.
						if ((JObject)va == null || ((JObject)va)["count"] == null)
						{
							continue;
						}

						// In count-only mode the album's name and count are recorded and its
						// photos are never fetched.
						if (migrateDedupe.ToUpper() == "MIGRATEMAN")
						{
							staticGlobalConst1.liMigrateMan.Add(new migrateManList(((JObject)va)["name"].ToString(),
								Convert.ToInt32(((JObject)va)["count"].ToString())));
							continue;
						}

						// The page limit is set to the album's own count, which asks for the whole
						// album in one page. Each photo uses the "source" of the first entry in
						// its images array.
						var url1 = "https://graph.facebook.com/" +
						           ((JObject)va)["id"].ToString().Trim('"').Trim() + "/photos?access_token=" +
						           tc.auth_Token +
						           "&limit=" + ((JObject)va)["count"].ToString() + "&fields=images";
						var httpRes11 = JObject.Parse(facebookClient11.Get(url1).ToString());

						foreach (var vb in httpRes11["data"])
						{
							try
							{
								if ((staticGlobalConst1.pbmUserObj.pauseUpload))
								{
									return;
								}

								if (migrateDedupe == "MIGRATE")
								{
									if ((staticGlobalConst1.pbmUserObj.pauseMigrate))
									{
										return;
									}

									if ((staticGlobalConst1.pbmUserObj.pauseDedupe))
									{
										return;
									}
								}

								var photoUrl = ((JObject)vb)["images"][0][
									"source"].ToString().Trim('"').Trim();
								// The file name is the last path segment of the URL. Example:
								// ".../a/b/123_n.jpg?x=1" gives "123_n.jpg?x=1", because the query
								// string is kept here, unlike in the video pass. The date passed
								// is the album's created_time, not the photo's.
								insertHttpUrlInDb(photoUrl, tc, ((JObject)vb)["id"].ToString(), ((JObject)va)["id"].ToString(),
									((JObject)va)["name"].ToString(), photoUrl.Split('/')[photoUrl.Split('/').Length - 1],
									Convert.ToDateTime(((JObject)va)["created_time"].ToString()), migrateDedupe, "", "");
							}
							catch (Exception ex)
							{
								utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
							}
						}

						// Later pages of one album are fetched with a plain WebRequest and a
						// 120-second timeout, using the full "next" URL as given. The loop stops
						// when a page has no paging object or no next link.
						while (httpRes11["paging"] != null && httpRes11["paging"]["next"] != null)
						{
							var req1 = WebRequest.Create(httpRes11["paging"]["next"].ToString().Trim('"').Trim());
							req1.Timeout = (120*1000);
							var res1 = (HttpWebResponse)req1.GetResponse();
							StreamReader sr1 = null;
							try
							{
								sr1 = new StreamReader(res1.GetResponseStream());
							}
							catch (Exception)
							{
							}

							var results1 = sr1.ReadToEnd();
							sr1.Close();
							res1.Close();

							httpRes11 = JObject.Parse(results1);

							if (migrateDedupe.ToUpper() == "MIGRATEMAN")
							{
								staticGlobalConst1.liMigrateMan.Add(new migrateManList(httpRes11["name"].ToString(),
										Convert.ToInt32(httpRes11["count"].ToString())));
							}
							else
							{
								foreach (var vd in httpRes11["data"])
								{
									try
									{
										if ((staticGlobalConst1.pbmUserObj.pauseUpload))
										{
											return;
										}

										if (migrateDedupe == "MIGRATE")
										{
											if ((staticGlobalConst1.pbmUserObj.pauseMigrate))
											{
												return;
											}

											if ((staticGlobalConst1.pbmUserObj.pauseDedupe))
											{
												return;
											}
										}

										var photoUrl1 = ((JObject)vd)["images"][0][
											"source"].ToString().Trim('"').Trim();
										insertHttpUrlInDb(photoUrl1, tc, ((JObject)vd)["id"].ToString(),
											((JObject)va)["id"].ToString(),
											((JObject)va)["name"].ToString(),
											photoUrl1.Split('/')[photoUrl1.Split('/').Length - 1],
											Convert.ToDateTime(((JObject)va)["created_time"].ToString()), migrateDedupe, "",
											"");
									}
									catch (Exception ex)
									{
										utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
									}
								}
							}
						}
					}
					catch (Exception ex)
					{
						utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
					}
				}

				#endregion photos Albums

				#region pbm logic

				#region get all albums logic crap 1

				// Handles the albums on every page after the first, reassigning httpRes to each
				// new page. This is why the video pass below must fetch httpRes again. An error
				// while paging ends this pass but still lets the video pass run.
				try
				{
					var respnsestring = "";
					while (httpRes["paging"] != null && httpRes["paging"]["next"] != null)
					{
						var uriGet = new Uri(httpRes["paging"]["next"].ToString().Trim('"').Trim());
						var req = WebRequest.Create(uriGet);
						req.Timeout = (120*1000);
						var res = (HttpWebResponse)req.GetResponse();
						// GetLeftPart(UriPartial.Path) prints only the scheme, host and path, so
						// query parameters are not written to the console.
						Console.WriteLine(DateTime.Now + " > " + uriGet.GetLeftPart(UriPartial.Path) + " > " + res.ContentLength);
						var sr = new StreamReader(res.GetResponseStream());
						respnsestring = sr.ReadToEnd();
						sr.Close();
						res.Close();
						httpRes = JObject.Parse(respnsestring);
						foreach (var va in httpRes["data"])
						{
							try
							{
								if ((JObject)va == null || ((JObject)va)["count"] == null)
								{
									continue;
								}

								if (migrateDedupe.ToUpper() == "MIGRATEMAN")
								{
									staticGlobalConst1.liMigrateMan.Add(new migrateManList(((JObject)va)["name"].ToString(),
										Convert.ToInt32(((JObject)va)["count"].ToString())));
									continue;
								}

								staticGlobalConst1.log.Info(((JObject)va)["name"].ToString() + " > " + ((JObject)va)["count"]);

								var url1 = "https://graph.facebook.com/" +
								           ((JObject)va)["id"].ToString().Trim('"').Trim() + "/photos?access_token=" +
								           tc.auth_Token +
								           "&limit=" + ((JObject)va)["count"].ToString() + "&fields=images";
								// Same per-album request as in the first pass: the limit equals
								// the album's count and only images are requested.
								var ha = JObject.Parse(facebookClient11.Get(url1).ToString());
								#region albums photos

								foreach (var vb in ha["data"])
								{
									try
									{
										var photoUrl = ((JObject)vb)["images"][0][
											"source"].ToString().Trim('"').Trim();
										insertHttpUrlInDb(photoUrl, tc, ((JObject)vb)["id"].ToString(),
											((JObject)va)["id"].ToString(),
											((JObject)va)["name"].ToString(),
											photoUrl.Split('/')[photoUrl.Split('/').Length - 1],
											Convert.ToDateTime(((JObject)va)["created_time"].ToString()), migrateDedupe, "",
											"");
									}
									catch (Exception ex)
									{
										utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
									}
								}

								#endregion albums photos

								#region album albums pagings

								// Pages within an album found on a later album page. Pause flags
								// are checked per photo here, which stops the whole method as in
								// the first pass.
								while (ha["paging"] != null && ha["paging"]["next"] != null)
								{
									var req1 = WebRequest.Create(ha["paging"]["next"].ToString().Trim('"').Trim());
									req1.Timeout = (120 * 1000);
									var res1 = (HttpWebResponse)req1.GetResponse();
									var sr1 = new StreamReader(res1.GetResponseStream());
									var respnsestring1 = sr1.ReadToEnd();
									sr1.Close();
									res1.Close();

									ha = JObject.Parse(respnsestring1);

									if (migrateDedupe.ToUpper() == "MIGRATEMAN")
									{
										staticGlobalConst1.liMigrateMan.Add(new migrateManList(ha["name"].ToString(),
											Convert.ToInt32(ha["count"].ToString())));
									}
									else
									{
										foreach (var vf in ha["data"])
										{
											try
											{
												if ((staticGlobalConst1.pbmUserObj.pauseUpload))
												{
													return;
												}

												if (migrateDedupe == "MIGRATE")
												{
													if ((staticGlobalConst1.pbmUserObj.pauseMigrate))
													{
														return;
													}

													if ((staticGlobalConst1.pbmUserObj.pauseDedupe))
													{
														return;
													}
												}

												var photoUrl1 = ((JObject)vf)["images"][0][
													"source"].ToString().Trim('"').Trim();
												insertHttpUrlInDb(photoUrl1, tc, ((JObject)vf)["id"].ToString(),
													((JObject)va)["id"].ToString(),
													((JObject)va)["name"].ToString(),
													photoUrl1.Split('/')[photoUrl1.Split('/').Length - 1],
													Convert.ToDateTime(((JObject)va)["created_time"].ToString()), migrateDedupe, "",
													"");
											}
											catch (Exception ex)
											{
												utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
											}
										}
									}
								}

								#endregion album albums pagings
							}
							catch (Exception ex)
							{
								utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
							}
						}
					}
				}
				catch (Exception ex)
				{
					utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
				}
				#endregion get all albums logic crap 1

				#endregion pbm logic

				// httpRes was overwritten by the paging above, so the video list is fetched and
				// parsed before the next section.
				httpRes1 = facebookClient1.Get("/me/videos?fields=source,id,created_time");
				httpRes = JObject.Parse(httpRes1.ToString());

				#region photos videos
				try
				{
					// Video entries use their own "source" URL and created_time. "Videos" is
					// passed as both the album id and the album name.
					foreach (var va in httpRes["data"])
					{
						try
						{
							if ((staticGlobalConst1.pbmUserObj.pauseUpload))
							{
								return;
							}

							if (migrateDedupe == "MIGRATE")
							{
								if ((staticGlobalConst1.pbmUserObj.pauseMigrate))
								{
									return;
								}

								if ((staticGlobalConst1.pbmUserObj.pauseDedupe))
								{
									return;
								}
							}

							// Count-only mode adds a single "Videos" entry holding the number of
							// items on this first page and leaves the loop.
							if (migrateDedupe.ToUpper() == "MIGRATEMAN")
							{
								staticGlobalConst1.liMigrateMan.Add(new migrateManList("Videos", httpRes["data"].Count()));
								break;
							}

							// The file name is cut at '?', so ".../v/abc.mp4?tok=1" gives
							// "abc.mp4".
							var photoUrl = ((JObject)va)["source"].ToString().Trim('"').Trim();
							insertHttpUrlInDb(photoUrl, tc, ((JObject)va)["id"].ToString(), "Videos",
								"Videos", photoUrl.Split('/')[photoUrl.Split('/').Length - 1].Split('?')[0],
								Convert.ToDateTime(((JObject)va)["created_time"].ToString()), migrateDedupe, "", "");
						}
						catch (Exception ex)
						{
							utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
						}
					}
				}
				catch (Exception ex)
				{
					utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
				}

				#region videos pagings
				//get all paging
				try
				{
					var respnsestring = "";
					// Follows the video paging links the same way as the album pages; each item
					// still goes through the pause checks.
					while (httpRes["paging"] != null && httpRes["paging"]["next"] != null)
					{
						var uriGet = new Uri(httpRes["paging"]["next"].ToString().Trim('"').Trim());
						var req = WebRequest.Create(uriGet);
						req.Timeout = (120 * 1000);
						var res = (HttpWebResponse)req.GetResponse();
						Console.WriteLine(DateTime.Now + " > " + uriGet.GetLeftPart(UriPartial.Path) + " > " + res.ContentLength);
						var sr = new StreamReader(res.GetResponseStream());
						respnsestring = sr.ReadToEnd();
						sr.Close();
						res.Close();
						httpRes = JObject.Parse(respnsestring);
						foreach (var va in httpRes["data"])
						{
							try
							{
								if ((staticGlobalConst1.pbmUserObj.pauseUpload))
								{
									return;
								}

								if (migrateDedupe == "MIGRATE")
								{
									if ((staticGlobalConst1.pbmUserObj.pauseMigrate))
									{
										return;
									}

									if ((staticGlobalConst1.pbmUserObj.pauseDedupe))
									{
										return;
									}
								}

								var photoUrl = ((JObject)va)["source"].ToString().Trim('"').Trim();
								insertHttpUrlInDb(photoUrl, tc, ((JObject)va)["id"].ToString(), "Videos",
									"Videos", photoUrl.Split('/')[photoUrl.Split('/').Length - 1].Split('?')[0],
									Convert.ToDateTime(((JObject)va)["created_time"].ToString()), migrateDedupe, "", "");
							}
							catch (Exception ex)
							{
								utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
							}
						}
					}
				}
				catch (Exception ex)
				{
					utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
				}
				#endregion videos pagings

				#endregion photos videos

				#region photos tagged

				var graphpath = "https://graph.facebook.com/"
					+ tc.userId
					+ "/photos?fields=source,created_time";
				httpRes1 = (IDictionary<string, object>)facebookClient1.Get("/" + tc.userId + "/photos");
				// Lists the user's photos by userId with source and created_time fields. httpRes
				// is replaced with this response.
				httpRes1 = (IDictionary<string, object>)facebookClient1.Get(graphpath);
				httpRes = JObject.Parse(httpRes1.ToString());
				staticGlobalConst1.log.Info("facebook tagged photos  > " + httpRes["data"].Count());
				// Count-only mode adds one "Tagged Photos" entry with this page's count and stops.
				// Otherwise, entries whose source is empty are skipped. An exception in this first
				// page reaches the outer catch and is rethrown.
				for (int i = 0; i < httpRes["data"].Count(); i++)
				{
					if (migrateDedupe.ToUpper() == "MIGRATEMAN")
					{
						staticGlobalConst1.liMigrateMan.Add(new migrateManList("Tagged Photos", httpRes["data"].Count()));
						break;
					}

					if (((JObject)httpRes["data"][i])["source"].ToString() != "")
					{
						var photoUrl = ((JObject)httpRes["data"][i])["source"].ToString().Trim('"').Trim();
						insertHttpUrlInDb(photoUrl, tc, ((JObject)httpRes["data"][i])["id"].ToString(),
							"tagged photos", "tagged photos",
							photoUrl.Split('/')[photoUrl.Split('/').Length - 1],
							Convert.ToDateTime(((JObject)httpRes["data"][i])["created_time"].ToString()),
							migrateDedupe,"","");
					}
				}

				#region tagged photos pagings
				try
				{
					while (httpRes["paging"] != null && httpRes["paging"]["next"] != null)
					{
						var uriGet = new Uri(httpRes["paging"]["next"].ToString().Trim('"').Trim());
						var req = WebRequest.Create(uriGet);
						req.Timeout = (120 * 1000);
						var res = (HttpWebResponse)req.GetResponse();
						Console.WriteLine(DateTime.Now + " > " + uriGet.GetLeftPart(UriPartial.Path) + " > " + res.ContentLength);
						var sr = new StreamReader(res.GetResponseStream());
						var respnsestring = sr.ReadToEnd();
						sr.Close();
						res.Close();
						httpRes = JObject.Parse(respnsestring);

						staticGlobalConst1.log.Info("facebook tagged photos  > " + httpRes["data"].Count());
						for (int i = 0; i < httpRes["data"].Count(); i++)
						{
							if (migrateDedupe.ToUpper() == "MIGRATEMAN")
							{
								// On later pages in count-only mode, each page's count is added to
								// the "Tagged Photos" entry made above, then the item loop exits.
								// Example: pages of 25 and 10 give 35.
								staticGlobalConst1.liMigrateMan.Where(d => d.albumName == "Tagged Photos").FirstOrDefault().albumCount += httpRes["data"].Count();
								break;
							}
							if (((JObject)httpRes["data"][i])["source"].ToString() != "")
							{
								var photoUrl = ((JObject)httpRes["data"][i])["source"].ToString().Trim('"').Trim();
								insertHttpUrlInDb(photoUrl, tc, ((JObject)httpRes["data"][i])["id"].ToString(), "tagged photos", "tagged photos",
									photoUrl.Split('/')[photoUrl.Split('/').Length - 1], Convert.ToDateTime(((JObject)httpRes["data"][i])["created_time"].ToString()),
									migrateDedupe, "", "");
							}
						}
					}
				}
				catch (Exception ex)
				{
					utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
				}
				#endregion tagged photos pagings

				#endregion tagged
			}
			catch (Exception ex)
			{
				utilityFn.pushExeptionDataToLogentires(ex.Message + " > " + ex + " > " + ex.StackTrace, ex);
				throw ex;
			}
		}

		/// <summary>
		/// Uploads one local file to Facebook and returns the response JSON as text, or "" when no
		/// JsonObject came back. The file is read whole into memory, and the extension (such as
		/// ".jpg") is used as ContentType. Photos are posted to the album id from
		/// getFolderIdofAlbum, and videos to me/videos. del1Temp is passed to Post together with
		/// the parameters. uploadStatusPassOrFail is only ever set to true here; it is never
		/// cleared.
		/// </summary>
		private static string uploadFacebookPhoto(TokenCl tc, pbmFiles pbmFile, Action<long, long, DateTime, bool> del1Temp)
		{
			Console.WriteLine(DateTime.Now + " > " + staticGlobalConst1.pbmUserObj.pausePhoto + " > " + pbmFile.fullPath);
			var responseString = "";
			// fileOrUrl selects fullPath when true and fullPathIfUrl when false.
			var tempFile = pbmFile.fileOrUrl ? pbmFile.fullPath : pbmFile.fullPathIfUrl;
			// Replaces the shared fbClient1, so any other code that uses it afterwards gets this
			// token's client.
			staticGlobalConst1.fbClient1 = new FacebookClient(tc.auth_Token);


			var media = new FacebookMediaObject
			{
				FileName = tempFile,
				ContentType = Path.GetExtension(tempFile)
			};

			var payload = File.ReadAllBytes(tempFile);
			media.SetValue(payload);

			IDictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("image", media);

			// Only ELITE subscribers get a privacy setting from stored data. Every other
			// subscriber, and an ELITE user with no lVisibility row, uploads as SELF.
			if (staticGlobalConst1.pbmUserObj.subscriberTypeObj == pbmUser.subscriberType.ELITE)
			{
				// Descending lVisibilityId with limit 1 picks the newest visibility row for this
				// photo id.
				var k = pbmSqliteHelper.readerQuery("select * from lVisibility WHERE lPathPhotoId =" +
																 quoteSqlValue(pbmFile.lPathPhotoId.ToString()) + " order by lVisibilityId desc limit 1");
				if (k.Tables[0].Rows.Count != 0)
				{
					var row1 = k.Tables[0].Rows[0];
					var everyone = Convert.ToBoolean(row1["facebookPhotoPrivEveryone"].ToString());
					var fof = Convert.ToBoolean(row1["facebookPhotoPrivFoF"].ToString());
					var allf = Convert.ToBoolean(row1["facebookPhotoPrivAllF"].ToString());
					var self = Convert.ToBoolean(row1["facebookPhotoPrivSelf"].ToString());
					// The first true flag wins, in the order everyone, friends of friends, all
					// friends, self. Example: fof and allf both true gives FRIENDS_OF_FRIENDS. If
					// all four are false, no privacy parameter is added at all.
					if (everyone)
					{
						parameters.Add("privacy", "{\"value\":\"EVERYONE\"}");
					}
					else if (fof)
					{
						parameters.Add("privacy", "{\"value\":\"FRIENDS_OF_FRIENDS\"}");
					}
					else if (allf)
					{
						parameters.Add("privacy", "{\"value\":\"ALL_FRIENDS\"}");
					}
					else if (self)
					{
						parameters.Add("privacy", "{\"value\":\"SELF\"}");
					}
				}
				else
				{
					parameters.Add("privacy", "{\"value\":\"SELF\"}");
				}
			}
			else
			{
				parameters.Add("privacy", "{\"value\":\"SELF\"}");
			}

			// The "as JsonObject" cast gives null for any other result type, and such a result
			// counts as no result below.
			dynamic fbResult = null;
			if (pbmFile.photoOrVideo)
			{
				fbResult =
					staticGlobalConst1.fbClient1.Post("/" + getFolderIdofAlbum(tc, pbmFile.fullPathForUploadFacebook1, false) +
						 "/photos",
						parameters, del1Temp) as JsonObject;
			}
			else
			{
				fbResult =
					staticGlobalConst1.fbClient1.Post("/" + "me" + "/" + "videos", parameters, del1Temp) as JsonObject;
			}
			if (fbResult != null)
			{
				pbmFile.uploadStatusPassOrFail = true;
				responseString += fbResult;
			}
			return responseString;
		}

		#endregion facebook specific
	}
}
