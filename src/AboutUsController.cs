/*
 * Runs the About window. Once its nib loads, it turns the team label into a clickable, underlined
 * blue mail link and fills the version label from staticGlobalConst1.macBuildType. The two
 * framework constructors and the parameterless one all end in an empty Initialize.
 */
using System;
using Foundation;
using AppKit;
using DravoTia;

namespace DravoTia
{
	public partial class AboutUsController : NSWindowController
	{
		#region Constructors

		public AboutUsController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public AboutUsController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		/// <summary>
		/// Loads the window from the nib named AboutUs. The other two constructors are used when
		/// the framework creates the controller itself.
		/// </summary>
		public AboutUsController () : base ("AboutUs")
		{			
			Initialize ();
		}
		
		void Initialize ()
		{
		}

		#endregion

		//strongly typed window accessor
		public new AboutUs Window {
			get {
				return (AboutUs)base.Window;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib ();
			// The same text is the visible label and, with mailto: in front, the link target, so
			// changing it updates both.
			NSMutableAttributedString str = new NSMutableAttributedString ("team@photovault.example");
				NSRange strRange = new NSRange (0, str.Length);
				NSUrl url = new NSUrl ("mailto:" + str.Value);
				// The font, line break mode and alignment are read from the label as set in the
				// nib, so the attributed string keeps the label's look when it replaces the plain
				// value.
				NSFont plainFont = teampbm.Font;
				NSMutableParagraphStyle paragraphStyle = new  NSMutableParagraphStyle ();
				paragraphStyle.LineBreakMode = teampbm.Cell.LineBreakMode;
				paragraphStyle.Alignment = teampbm.Alignment;

				// Each attribute covers the whole string, from index 0 for Length characters.
				str.BeginEditing ();
				str.AddAttribute (NSStringAttributeKey.Link, url, strRange);
				str.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.Blue, strRange);
				str.AddAttribute (NSStringAttributeKey.UnderlineStyle, new NSNumber (1), strRange);
				str.AddAttribute (NSStringAttributeKey.Font, plainFont, new NSRange (0, str.Length));
				str.AddAttribute (NSStringAttributeKey.ParagraphStyle, paragraphStyle, new NSRange (0, str.Length));
				str.EndEditing ();
			teampbm.AttributedStringValue = str;
			// The label is made selectable, with attribute editing allowed, so that the link
			// attribute can be clicked.
			teampbm.Selectable = true;
			teampbm.AllowsEditingTextAttributes = true;
			macVersion.StringValue = staticGlobalConst1.macBuildType;
		}
	}
}
