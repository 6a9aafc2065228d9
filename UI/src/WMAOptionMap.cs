/*
 * A LossyOptionMap whose only addition is reporting "wmaoptions" as its type, the key XMLOptions
 * files it under.
 */
using System.Xml;
using ProductInfo;

namespace UI
{
	public class WMAOptionMap : LossyOptionMap
	{
		public static string TYPE = "wmaoptions";

		public WMAOptionMap()
		{		
		}
		
		public WMAOptionMap(XmlElement foElement) : base(foElement)
		{
		}

		public override string GetOptionType()
		{
			return TYPE;
		}
	}

}
