// Stand-in for ExifLib: reads the EXIF tags of a photo through TagLibSharp's IFD reader.
// ExifTags holds the TIFF/EXIF 2.2 tags of IFD0, the EXIF sub-IFD and the GPS sub-IFD, valued by tag number.
using System;
using System.Globalization;
using System.Linq;
using TagLib.IFD;
using TagLib.IFD.Entries;

namespace ExifLib
{
	public enum ExifTags : ushort
	{
		// GPS sub-IFD
		GPSVersionID = 0x0000, GPSLatitudeRef = 0x0001, GPSLatitude = 0x0002, GPSLongitudeRef = 0x0003, GPSLongitude = 0x0004,
		GPSAltitudeRef = 0x0005, GPSAltitude = 0x0006, GPSTimestamp = 0x0007, GPSSatellites = 0x0008, GPSStatus = 0x0009,
		GPSMeasureMode = 0x000A, GPSDOP = 0x000B, GPSSpeedRef = 0x000C, GPSSpeed = 0x000D, GPSTrackRef = 0x000E, GPSTrack = 0x000F,
		GPSImgDirectionRef = 0x0010, GPSImgDirection = 0x0011, GPSMapDatum = 0x0012, GPSDestLatitudeRef = 0x0013,
		GPSDestLatitude = 0x0014, GPSDestLongitudeRef = 0x0015, GPSDestLongitude = 0x0016, GPSDestBearingRef = 0x0017,
		GPSDestBearing = 0x0018, GPSDestDistanceRef = 0x0019, GPSDestDistance = 0x001A, GPSProcessingMethod = 0x001B,
		GPSAreaInformation = 0x001C, GPSDateStamp = 0x001D, GPSDifferential = 0x001E,
		// IFD0 (TIFF)
		ImageWidth = 0x0100, ImageLength = 0x0101, BitsPerSample = 0x0102, Compression = 0x0103, PhotometricInterpretation = 0x0106,
		ImageDescription = 0x010E, Make = 0x010F, Model = 0x0110, StripOffsets = 0x0111, Orientation = 0x0112,
		SamplesPerPixel = 0x0115, RowsPerStrip = 0x0116, StripByteCounts = 0x0117, XResolution = 0x011A, YResolution = 0x011B,
		PlanarConfiguration = 0x011C, ResolutionUnit = 0x0128, TransferFunction = 0x012D, Software = 0x0131, DateTime = 0x0132,
		Artist = 0x013B, WhitePoint = 0x013E, PrimaryChromaticities = 0x013F, JPEGInterchangeFormat = 0x0201,
		JPEGInterchangeFormatLength = 0x0202, YCbCrCoefficients = 0x0211, YCbCrSubSampling = 0x0212, YCbCrPositioning = 0x0213,
		ReferenceBlackWhite = 0x0214, Copyright = 0x8298,
		// EXIF sub-IFD
		ExposureTime = 0x829A, FNumber = 0x829D, ExposureProgram = 0x8822, SpectralSensitivity = 0x8824, ISOSpeedRatings = 0x8827,
		OECF = 0x8828, ExifVersion = 0x9000, DateTimeOriginal = 0x9003, DateTimeDigitized = 0x9004, ComponentsConfiguration = 0x9101,
		CompressedBitsPerPixel = 0x9102, ShutterSpeedValue = 0x9201, ApertureValue = 0x9202, BrightnessValue = 0x9203,
		ExposureBiasValue = 0x9204, MaxApertureValue = 0x9205, SubjectDistance = 0x9206, MeteringMode = 0x9207, LightSource = 0x9208,
		Flash = 0x9209, FocalLength = 0x920A, SubjectArea = 0x9214, MakerNote = 0x927C, UserComment = 0x9286, SubsecTime = 0x9290,
		SubsecTimeOriginal = 0x9291, SubsecTimeDigitized = 0x9292, FlashpixVersion = 0xA000, ColorSpace = 0xA001,
		PixelXDimension = 0xA002, PixelYDimension = 0xA003, RelatedSoundFile = 0xA004, FlashEnergy = 0xA20B,
		SpatialFrequencyResponse = 0xA20C, FocalPlaneXResolution = 0xA20E, FocalPlaneYResolution = 0xA20F,
		FocalPlaneResolutionUnit = 0xA210, SubjectLocation = 0xA214, ExposureIndex = 0xA215, SensingMethod = 0xA217,
		FileSource = 0xA300, SceneType = 0xA301, CFAPattern = 0xA302, CustomRendered = 0xA401, ExposureMode = 0xA402,
		WhiteBalance = 0xA403, DigitalZoomRatio = 0xA404, FocalLengthIn35mmFilm = 0xA405, SceneCaptureType = 0xA406,
		GainControl = 0xA407, Contrast = 0xA408, Saturation = 0xA409, Sharpness = 0xA40A, DeviceSettingDescription = 0xA40B,
		SubjectDistanceRange = 0xA40C, ImageUniqueID = 0xA420
	}

	public class ExifReader : IDisposable
	{
		readonly TagLib.File file;
		readonly IFDStructure ifd0, exif, gps;

		public ExifReader (string fileName)
		{
			file = TagLib.File.Create (fileName);
			var tag = (file as TagLib.Image.File)?.ImageTag?.Exif;
			if (tag == null) {
				file.Dispose ();
				// This stub throws a plain Exception, while ExifLib throws its own
				// ExifLibException with this message.
				throw new Exception ("Unable to locate EXIF content");
			}
			ifd0 = tag.Structure;
			exif = (ifd0.GetEntry (0, 0x8769) as SubIFDEntry)?.Structure;
			gps = (ifd0.GetEntry (0, 0x8825) as SubIFDEntry)?.Structure;
		}

		public bool GetTagValue<T> (ExifTags tag, out T result)
		{
			ushort id = (ushort)tag;
			IFDStructure ifd = id < 0x0100 ? gps : id >= 0x829A ? exif : ifd0;
			object value = ifd == null ? null : Value (ifd.GetEntry (0, id));
			if (value is string s && (tag == ExifTags.DateTime || tag == ExifTags.DateTimeOriginal || tag == ExifTags.DateTimeDigitized)
				&& System.DateTime.TryParseExact (s.TrimEnd ('\0'), "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
				value = date;
			if (value is T t) {
				result = t;
				return true;
			}
			result = default (T);
			return false;
		}

		static object Value (IFDEntry entry)
		{
			switch (entry) {
			case StringIFDEntry e: return e.Value;
			case UserCommentIFDEntry e: return e.Value;
			case ByteIFDEntry e: return e.Value;
			case SByteIFDEntry e: return e.Value;
			case ShortIFDEntry e: return e.Value;
			case SShortIFDEntry e: return e.Value;
			case LongIFDEntry e: return e.Value;
			case SLongIFDEntry e: return e.Value;
			case RationalIFDEntry e: return (double)e.Value;
			case SRationalIFDEntry e: return (double)e.Value;
			case ShortArrayIFDEntry e: return e.Values;
			case SShortArrayIFDEntry e: return e.Values;
			case LongArrayIFDEntry e: return e.Values;
			case SLongArrayIFDEntry e: return e.Values;
			case RationalArrayIFDEntry e: return e.Values.Select (v => (double)v).ToArray ();
			case SRationalArrayIFDEntry e: return e.Values.Select (v => (double)v).ToArray ();
			case UndefinedIFDEntry e: return e.Data.Data;
			case ByteVectorIFDEntry e: return e.Data.Data;
			default: return null;
			}
		}

		public void Dispose ()
		{
			file.Dispose ();
		}
	}
}
