// Stand-in for Xamarin.Mac (CoreAnimation): animation descriptions (headless, never played).
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public class CAAnimation : NSObject
	{
		public double Duration { get; set; }
	}

	public class CAPropertyAnimation : CAAnimation { }

	public class CAKeyFrameAnimation : CAPropertyAnimation
	{
		public CGPath Path { get; set; }
	}
}
