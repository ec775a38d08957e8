/*
 * Window class registered with the Objective-C runtime as MainWindow. Both native constructors
 * route through Initialize, whose body is empty.
 */
namespace DravoTia
{
	using System;
	using System.Security.Cryptography;
	using Amazon.S3;
	using CoreGraphics;
	using Foundation;
	using ObjCRuntime;
	using AppKit;
	using Amazon.S3.Model;
	using System.Net.Mime;
	using global::Mono.Data.Sqlite;

	[Register("MainWindow")]
	public partial class MainWindow : NSWindow
	{
		public MainWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		/// <summary>
		/// Used when the window is unarchived from a nib or storyboard.
		/// </summary>
		[Export("initWithCoder:")]
		public MainWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}
	}
}
