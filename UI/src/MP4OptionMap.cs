/*
 * Lossy option set whose XML element name is "mp4options"; its fields and defaults come from
 * LossyOptionMap.
 */
using System;
using System.Xml;

namespace UI
{
	public class MP4OptionMap : LossyOptionMap
	{
		public static String TYPE = "mp4options";
		
		public MP4OptionMap()
		{

		}

		public MP4OptionMap(XmlElement foElement) : base (foElement)
		{
		}

		public override string GetOptionType()
		{
			return TYPE;
		}
	}
}
