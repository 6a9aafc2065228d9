/*
 * Lossy option set whose XML element name is "mp3options"; its fields and defaults come from
 * LossyOptionMap.
 */
using System;
using System.Xml;

namespace UI
{
	public class MP3OptionMap : LossyOptionMap
	{
		public static String TYPE = "mp3options";
		
		public MP3OptionMap()
		{

		}

		public MP3OptionMap(XmlElement foElement) : base(foElement)
		{
		}

		public override string GetOptionType()
		{
			return TYPE;
		}
	}
}
