/*
 * Declares a class whose only member is an empty constructor.
 */
using Foundation;
using CoreGraphics;
using AppKit;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace DravoTia
{
	class SQLiteConnection
	{
		public SQLiteConnection()
		{
		}
	}
}
