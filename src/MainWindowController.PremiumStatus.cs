using System;

using Foundation;
using AppKit;
using System.Web;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;

namespace DravoTia
{
	[Register("MainWindowController")]
	public partial class MainWindowController : NSWindowController
	{

        /// <summary>
        /// Refreshes the quota labels and "Go Premium" links for photo, video, migrate and dedupe,
        /// then calls the status routine that matches pbmFile. It is called from the migrate worker
        /// thread, so every control change goes through InvokeOnMainThread.
        /// </summary>
        public void getStatusMessageAfterLoadInfo(pbmFiles pbmFile)
        {
            // Built once per call and used as the target of all four links, with the affiliate
            // code as the last path segment.
            string preURLP = "http://www.dravotia.com/loginuser/" + staticGlobalConst1.pbmUserObj.pbmAffiliateCode;
            try
            {
                // First pass of the label refresh, before any status routine runs. The same
                // refresh runs again after those routines, so what the second pass writes is what
                // stays on screen.
                InvokeOnMainThread(delegate
                {
                    // If user is a paying customer then don't show any 'Go Premiums' link. If they are not then show them.
                    if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount)
                    {
                        // The link and the invite text are hidden together, and the free branch
                        // shows both again, so every call sets visibility completely.
                        photoGoPremium.Hidden = true;
                        photoInvitetxt.Hidden = true;
                        nslblPhotoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed + " photos backed up.";

                        videoGoPremium.Hidden = true;
                        videoinvitetxt.Hidden = true;
                        nslblVideoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed + " videos backed up.";
                        
                        migrateGoPremium.Hidden = true;
                        migrateinvitetxt.Hidden = true;
                        nslblMigrateStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed + " photos or videos.";
                        
                        dedupeGopremium.Hidden = true;
                        dedupeinvitetxt.Hidden = true;
                        nslblDedupeStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed + " photos deduped.";

                    }
                    else
                    {
                        // Free accounts see used/max, for example "12/50 photos backed up.",
                        // together with a visible link and invite text.
                        nslblPhotoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax + " photos backed up.";
                        photoGoPremium.Hidden = false;
                        photoInvitetxt.Hidden = false;

                        // Create URLs
                        var urlAttributedString = new NSMutableAttributedString("Go Premium");
                        // The range spans the whole text. "Go Premium" is 10 characters, so the
                        // range is (0, 10). Link and color use this range, and font and paragraph
                        // style build an equal one.
                        var urlRange = new NSRange(0, urlAttributedString.Length);
                        var url1 = new NSUrl(preURLP);

                        // Match original font.
                        var font = photoGoPremium.Font;
                        // Setting an attributed value replaces the label's own styling, so line
                        // break mode and alignment are copied from the control to keep its layout.
                        var paragraphStyle = new NSMutableParagraphStyle
                        {
                            LineBreakMode = photoGoPremium.Cell.LineBreakMode,
                            Alignment = photoGoPremium.Alignment,
                        };

                        // Apply styles to text.
                        urlAttributedString.BeginEditing();
                        urlAttributedString.AddAttribute(NSStringAttributeKey.Link, url1, urlRange);//url
                        urlAttributedString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, urlRange);//color
                        urlAttributedString.AddAttribute(NSStringAttributeKey.Font, font, new NSRange(0, urlAttributedString.Length));//font
                        urlAttributedString.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyle, new NSRange(0, urlAttributedString.Length));//aligment
                        urlAttributedString.EndEditing();

                        photoGoPremium.AttributedStringValue = urlAttributedString;
                        // An NSTextField only follows a Link attribute on click when it is
                        // selectable and allows text attributes. Without these two lines the text
                        // is shown but does not open the URL.
                        photoGoPremium.Selectable = true;
                        photoGoPremium.AllowsEditingTextAttributes = true;
                        
                        nslblVideoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax + " videos backed up.";
                        // Same link setup as for photos, repeated for the video label.
                        videoGoPremium.Hidden = false;
                        videoinvitetxt.Hidden = false;

                        // Create URLs
                        var urlAttributedString1 = new NSMutableAttributedString("Go Premium");
                        var urlRange1 = new NSRange(0, urlAttributedString1.Length);
                        var url2 = new NSUrl(preURLP);

                        // Match original font.
                        var font1 = videoGoPremium.Font;
                        var paragraphStyle1 = new NSMutableParagraphStyle
                        {
                            LineBreakMode = videoGoPremium.Cell.LineBreakMode,
                            Alignment = videoGoPremium.Alignment,
                        };

                        // Apply styles to text.
                        urlAttributedString1.BeginEditing();
                        urlAttributedString1.AddAttribute(NSStringAttributeKey.Link, url2, urlRange1);//url
                        urlAttributedString1.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, urlRange1);//color
                        urlAttributedString1.AddAttribute(NSStringAttributeKey.Font, font, new NSRange(0, urlAttributedString1.Length));//font
                        urlAttributedString1.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyle1, new NSRange(0, urlAttributedString1.Length));//aligment
                        urlAttributedString1.EndEditing();

                        videoGoPremium.AttributedStringValue = urlAttributedString1;
                        videoGoPremium.Selectable = true;
                        videoGoPremium.AllowsEditingTextAttributes = true;
                        
                        nslblMigrateStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax + " photos or videos migrated.";
                        // Same link setup as for photos, repeated for the migrate label.
                        migrateGoPremium.Hidden = false;
                        migrateinvitetxt.Hidden = false;

                        // Create URLs
                        var urlAttributedString2 = new NSMutableAttributedString("Go Premium");
                        var urlRange2 = new NSRange(0, urlAttributedString2.Length);
                        var url3 = new NSUrl(preURLP);

                        // Match original font.
                        var font2 = migrateGoPremium.Font;
                        var paragraphStyle2 = new NSMutableParagraphStyle
                        {
                            LineBreakMode = migrateGoPremium.Cell.LineBreakMode,
                            Alignment = migrateGoPremium.Alignment,
                        };

                        // Apply styles to text.
                        urlAttributedString2.BeginEditing();
                        urlAttributedString2.AddAttribute(NSStringAttributeKey.Link, url3, urlRange2);//url
                        urlAttributedString2.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, urlRange2);//color
                        urlAttributedString2.AddAttribute(NSStringAttributeKey.Font, font, new NSRange(0, urlAttributedString2.Length));//font
                        urlAttributedString2.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyle2, new NSRange(0, urlAttributedString2.Length));//aligment
                        urlAttributedString2.EndEditing();

                        migrateGoPremium.AttributedStringValue = urlAttributedString2;
                        migrateGoPremium.Selectable = true;
                        migrateGoPremium.AllowsEditingTextAttributes = true;
                        
                        nslblDedupeStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax + " photos deduped.";
                        // Same link setup as for photos, repeated for the dedupe label.
                        dedupeGopremium.Hidden = false;
                        dedupeinvitetxt.Hidden = false;

                        // Create URLs
                        var urlAttributedString3 = new NSMutableAttributedString("Go Premium");
                        var urlRange3 = new NSRange(0, urlAttributedString3.Length);
                        var url4 = new NSUrl(preURLP);

                        // Match original font.
                        var font3 = dedupeGopremium.Font;
                        var paragraphStyle3 = new NSMutableParagraphStyle
                        {
                            LineBreakMode = dedupeGopremium.Cell.LineBreakMode,
                            Alignment = dedupeGopremium.Alignment,
                        };

                        // Apply styles to text.
                        urlAttributedString3.BeginEditing();
                        urlAttributedString3.AddAttribute(NSStringAttributeKey.Link, url4, urlRange3);//url
                        urlAttributedString3.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, urlRange3);//color
                        urlAttributedString3.AddAttribute(NSStringAttributeKey.Font, font, new NSRange(0, urlAttributedString3.Length));//font
                        urlAttributedString3.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyle3, new NSRange(0, urlAttributedString3.Length));//aligment
                        urlAttributedString3.EndEditing();

                        dedupeGopremium.AttributedStringValue = urlAttributedString3;
                        dedupeGopremium.Selectable = true;
                        dedupeGopremium.AllowsEditingTextAttributes = true;
                    }
                });

                
                // With no file, only the quota labels are refreshed and the status routines below
                // are skipped.
                if (pbmFile == null) return;

                // Migrate and dedupe take precedence over the photo/video split, because
                // photoOrVideo is only consulted when both flags are false. A file with both
                // isMigrate and isDedupe set triggers both status calls below.
                if (!pbmFile.isMigrate && !pbmFile.isDedupe && pbmFile.photoOrVideo)
                {
                    // The first argument is true when the matching background worker is not busy.
                    getPhotoStatusMessage(!bgwUploadPhoto.IsBusy, true);
                }

                if (!pbmFile.isMigrate && !pbmFile.isDedupe && !pbmFile.photoOrVideo)
                {
                    getVideoStatusMessage(!bgwUploadVideo.IsBusy, false);
                }

                if (pbmFile.isMigrate)
                {
                    getMigrateStatusMessage(!bgwMigrate.IsBusy);
                }

                if (pbmFile.isDedupe)
                {
                    getDedupeStatusMessage(!bgwDedupe.IsBusy);
                }

                // Now that we're done, check status.
		        InvokeOnMainThread(delegate
		        {
                    // If user is a paying customer then don't show any 'Go Premiums' link. If they are not then show them.
                    if (staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.isPaidAccount)
                    {
                        // Second pass, run after the status routines, so the labels show the quota
                        // values as they stand after those calls.
                        photoGoPremium.Hidden = true;
                        photoInvitetxt.Hidden = true;
                        nslblPhotoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed + " photos backed up.";

                        videoGoPremium.Hidden = true;
                        videoinvitetxt.Hidden = true;
                        nslblVideoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed + " videos backed up.";

                        migrateGoPremium.Hidden = true;
                        migrateinvitetxt.Hidden = true;
                        nslblMigrateStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed + " photos or videos.";

                        dedupeGopremium.Hidden = true;
                        dedupeinvitetxt.Hidden = true;
                        nslblDedupeStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed + " photos deduped.";

                    }
                    else
                    {
                        // Same layout as the first pass. Both passes must be edited together, or
                        // the labels switch between two versions during each call.
                        nslblPhotoStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.photoMax + " photos backed up.";
                        photoGoPremium.Hidden = false;
                        photoInvitetxt.Hidden = false;

                        // Create URLs
                        var urlAttributedString = new NSMutableAttributedString("Go Premium");
                        var urlRange = new NSRange(0, urlAttributedString.Length);
                        var url1 = new NSUrl(preURLP);

                        // Match original font.
                        var font = photoGoPremium.Font;
                        var paragraphStyle = new NSMutableParagraphStyle
                        {
                            LineBreakMode = photoGoPremium.Cell.LineBreakMode,
                            Alignment = photoGoPremium.Alignment,
                        };

                        // Apply styles to text.
                        urlAttributedString.BeginEditing();
                        urlAttributedString.AddAttribute(NSStringAttributeKey.Link, url1, urlRange);//url
                        urlAttributedString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, urlRange);//color
                        urlAttributedString.AddAttribute(NSStringAttributeKey.Font, font, new NSRange(0, urlAttributedString.Length));//font
                        urlAttributedString.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyle, new NSRange(0, urlAttributedString.Length));//aligment
                        urlAttributedString.EndEditing();

                        photoGoPremium.AttributedStringValue = urlAttributedString;
                        photoGoPremium.Selectable = true;
                        photoGoPremium.AllowsEditingTextAttributes = true;
                        
                        nslblVideoStatus.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.videoMax + " videos backed up.";
                        videoGoPremium.Hidden = false;
                        videoinvitetxt.Hidden = false;

                        // Create URLs
                        var urlAttributedString1 = new NSMutableAttributedString("Go Premium");
                        var urlRange1 = new NSRange(0, urlAttributedString1.Length);
                        var url2 = new NSUrl(preURLP);

                        // Match original font.
                        var font1 = videoGoPremium.Font;
                        var paragraphStyle1 = new NSMutableParagraphStyle
                        {
                            LineBreakMode = videoGoPremium.Cell.LineBreakMode,
                            Alignment = videoGoPremium.Alignment,
                        };

                        // Apply styles to text.
                        urlAttributedString1.BeginEditing();
                        urlAttributedString1.AddAttribute(NSStringAttributeKey.Link, url2, urlRange1);//url
                        urlAttributedString1.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, urlRange1);//color
                        urlAttributedString1.AddAttribute(NSStringAttributeKey.Font, font, new NSRange(0, urlAttributedString1.Length));//font
                        urlAttributedString1.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyle1, new NSRange(0, urlAttributedString1.Length));//aligment
                        urlAttributedString1.EndEditing();

                        videoGoPremium.AttributedStringValue = urlAttributedString1;
                        videoGoPremium.Selectable = true;
                        videoGoPremium.AllowsEditingTextAttributes = true;
                        
                        nslblMigrateStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.migrateMax + " photos or videos migrated.";
                        migrateGoPremium.Hidden = false;
                        migrateinvitetxt.Hidden = false;

                        // Create URLs
                        var urlAttributedString2 = new NSMutableAttributedString("Go Premium");
                        var urlRange2 = new NSRange(0, urlAttributedString2.Length);
                        var url3 = new NSUrl(preURLP);

                        // Match original font.
                        var font2 = migrateGoPremium.Font;
                        var paragraphStyle2 = new NSMutableParagraphStyle
                        {
                            LineBreakMode = migrateGoPremium.Cell.LineBreakMode,
                            Alignment = migrateGoPremium.Alignment,
                        };

                        // Apply styles to text.
                        urlAttributedString2.BeginEditing();
                        urlAttributedString2.AddAttribute(NSStringAttributeKey.Link, url3, urlRange2);//url
                        urlAttributedString2.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, urlRange2);//color
                        urlAttributedString2.AddAttribute(NSStringAttributeKey.Font, font2, new NSRange(0, urlAttributedString2.Length));//font
                        urlAttributedString2.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyle2, new NSRange(0, urlAttributedString2.Length));//aligment
                        urlAttributedString2.EndEditing();

                        migrateGoPremium.AttributedStringValue = urlAttributedString2;
                        migrateGoPremium.Selectable = true;
                        migrateGoPremium.AllowsEditingTextAttributes = true;
                        
                        nslblDedupeStatus1.StringValue = staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeUsed + "/" + staticGlobalConst1.pbmUserObj.pbmQuotaInfoObj.dedupeMax + " photos deduped.";
                        dedupeGopremium.Hidden = false;
                        dedupeinvitetxt.Hidden = false;

                        // Create URLs
                        var urlAttributedString3 = new NSMutableAttributedString("Go Premium.");
                        var urlRange3 = new NSRange(0, urlAttributedString3.Length);
                        var url4 = new NSUrl(preURLP);

                        // Match original font.
                        var font3 = dedupeGopremium.Font;
                        var paragraphStyle3 = new NSMutableParagraphStyle
                        {
                            LineBreakMode = dedupeGopremium.Cell.LineBreakMode,
                            Alignment = dedupeGopremium.Alignment,
                        };

                        // Apply styles to text.
                        urlAttributedString3.BeginEditing();
                        urlAttributedString3.AddAttribute(NSStringAttributeKey.Link, url4, urlRange3);//url
                        urlAttributedString3.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.Blue, urlRange3);//color
                        urlAttributedString3.AddAttribute(NSStringAttributeKey.Font, font3, new NSRange(0, urlAttributedString3.Length));//font
                        urlAttributedString3.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraphStyle3, new NSRange(0, urlAttributedString3.Length));//aligment
                        urlAttributedString3.EndEditing();

                        dedupeGopremium.AttributedStringValue = urlAttributedString3;
                        dedupeGopremium.Selectable = true;
                        dedupeGopremium.AllowsEditingTextAttributes = true;
                    }
		        });

            }
            catch (Exception)
            {
            }
        }
	}
}
