/*
 * Runs caller-built SQL text on command and connection objects held in staticGlobalConst1, one
 * call at a time, under a lock on this type.
 */
using System;
using Mono.Data.Sqlite;
using AppKit;
using Foundation;
using System.Data;
using System.IO;


namespace DravoTia
{
	public static class pbmSqliteHelper
	{
		/// <summary>
		/// Computed once at type initialization, in the same URI=file: form as the connection
		/// created in AppDelegate.
		/// </summary>
		private static string conStr = pbmAppDataFolderFileNameDb();

		public static string pbmAppDataFolderFileNameDb()
		{
			string commonAppData = Path.Combine (AppDelegate.ContainerDirectory, "dravotiaDb.sqlite");
			return "URI=file:" + commonAppData;
		}

		public static int insertDeleteUpdateQuery (string query)
		{
			lock (typeof(pbmSqliteHelper)) {
				try {

					staticGlobalConst1.cmdForInsert.CommandText = query;

					return staticGlobalConst1.cmdForInsert.ExecuteNonQuery ();
				} catch (Exception ex) {
					throw ex;
				}
			}
		}

		/// <summary>
		/// Any failure is swallowed, and an empty or partly filled DataSet is returned.
		/// </summary>
		public static DataSet readerQuery (string query)
		{
			lock (typeof(pbmSqliteHelper)) {

				DataSet userDs = new DataSet ();
				try {

                    SqliteDataAdapter myDataAdapter = new SqliteDataAdapter (query, staticGlobalConst1.conForDataset);

					myDataAdapter.Fill (userDs);
				} catch (Exception) {
				}
				return userDs;
			}
		}

		/// <summary>
		/// Returns the first column of the first row, or null when the query yields no rows.
		/// </summary>
		public static object scalarQuery (string query)
		{
			lock (typeof(pbmSqliteHelper)) {
				try {
					staticGlobalConst1.cmdForScalar.CommandText = query;

					return staticGlobalConst1.cmdForScalar.ExecuteScalar ();
				} catch (Exception ex) {
					throw ex;
				}
			}
		}

	}
}
