/*
 * General program options with their own field list, XML element name and defaults; only the
 * parameterless constructor applies the defaults, so fields absent from a loaded element stay
 * empty strings.
 */
using System;
using System.Xml;

namespace UI
{
	public class MainOptionMap : OptionMap
	{
		public static String WEBADDR = "WebAddr";
		public static String OUTDIR = "OurDir";
		public static String QUERYCDDB = "QueryCDDB";
		public static String CREATEDIR = "CreateDir";
		public static String DEFAULTOUT = "DefaultOut";
		public static String TYPE = "mainoptions";
		/// <summary>
		/// This order is the attribute order that ToXmlElement writes.
		/// </summary>
		public static String[] FIELDS = { WEBADDR, OUTDIR, QUERYCDDB, CREATEDIR, DEFAULTOUT };
		
		public MainOptionMap()
		{
			SetDefaults();
		}

		public MainOptionMap(XmlElement foElement) : base(foElement)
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
			this[WEBADDR] = "us.freedb.org";
			this[OUTDIR] = "Output";
			this[QUERYCDDB] = "true";
			this[CREATEDIR] = "%t";
			this[DEFAULTOUT] = "MP3";
		}
	}
}
