/*
 * Shared field list and defaults for the lossy formats; subclasses supply only the option type
 * used as the XML element name.
 */
using System;
using System.Xml;

namespace UI
{
	public abstract class LossyOptionMap : OptionMap
	{
		public static String TARGETBITRATE = "TargetBitrate";
		public static String TARGETQUALITY = "TargetQuality";
		public static String BITRATE = "Bitrate";
		public static String QUALITY = "Quality";
		public static String ENCODERQUALITY = "EncoderQuality";
		public static String VBR_MODE = "VBRMode";
		public static String MONOENCODE = "MonoEncode";
		public static String RESTRICTCBR = "RestrictCBR";
		public static String[] FIELDS = { TARGETBITRATE, TARGETQUALITY, ENCODERQUALITY, MONOENCODE, BITRATE, RESTRICTCBR, QUALITY, VBR_MODE };
		
		public LossyOptionMap()
		{
			// Only the parameterless constructor applies defaults; loading from XML leaves absent
			// attributes as empty strings.
			SetDefaults();
		}

		public LossyOptionMap(XmlElement foElement) : base(foElement)
		{
		}

		public override string[] GetFields()
		{
			return FIELDS;
		}

		public override string GetOptionType()
		{
			return "";
		}

		public override void SetDefaults()
		{
			this[TARGETBITRATE] = "true";
			this[TARGETQUALITY] = "false";
			// A track-bar index, not kbps: under the form's labels index 6 sits at 128, and
			// QUALITY "5" is likewise a 0–9 position.
			this[BITRATE] = "6";
			this[QUALITY] = "5";
			this[ENCODERQUALITY] = "Standard";
			this[VBR_MODE] = "Standard";
			this[MONOENCODE] = "false";
			this[RESTRICTCBR] = "false";
		}
	}
}
