/*
 * Keeps FLAC encoder options in one field, compression; the parameterless constructor sets it to
 * "5", while the XML constructor reads the saved attribute instead.
 */
using System;
using System.Xml;

namespace UI
{
	public class FLACOptionMap : OptionMap
	{
		public static String COMPRESSION = "Compression";
		public static String[] FIELDS = { COMPRESSION  };
		public static String TYPE = "flacoptions";

		public FLACOptionMap()
		{
			SetDefaults();
		}

		public FLACOptionMap(XmlElement foElement) : base(foElement)
		{
		}

		public override string[] GetFields()
		{
			return FIELDS;
		}

		public override string GetOptionType()
		{
			return TYPE;
		}

		public override void SetDefaults()
		{
			this[COMPRESSION] = "5";
		}
	}
}
