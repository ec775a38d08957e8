/*
 * Sends every link a WebView would open in a new window to the default browser through
 * NSWorkspace, instead of opening a second window, and prints the URL to the console.
 */
using System;
using System.Dynamic;
using Foundation;
using System.CodeDom.Compiler;
using System.Runtime.Serialization.Json;
using AppKit;
using WebKit;

namespace DravoTia
{        
	public class MyWebPolicyDelegate : WebPolicyDelegate
	{
		//Empty constructor for the MyWebPolicyDelegate
		public MyWebPolicyDelegate() 
		{
		}
		public override void DecidePolicyForNewWindow(WebView webView,NSDictionary actionInformation, NSUrlRequest request,string newFrameName, NSObject decisionToken)
		{
			Console.WriteLine (request.Url.AbsoluteUrl.AbsoluteString);
			NSUrl nsurlObj = new NSUrl (request.Url.AbsoluteUrl.AbsoluteString);
			NSWorkspace.SharedWorkspace.OpenUrl (nsurlObj);
		}
	}
}
