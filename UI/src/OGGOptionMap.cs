/*
 * Lossy option set whose XML element name is "oggoptions"; its fields and defaults come from
 * LossyOptionMap.
 */
using System;
using System.Xml;

namespace UI
{
	public class OGGOptionMap : LossyOptionMap
	{
		public static String TYPE = "oggoptions";

		public OGGOptionMap()
		{

		}
	
		public OGGOptionMap(XmlElement foElement) : base(foElement)
		{
		}

		public override string GetOptionType()
		{
			return TYPE;
		}
	}
}
