/*
 * Hashtable of string options keyed by field name that round-trips through an XmlElement.
 * Construction sets every field from GetFields to an empty string, the XmlElement constructor then
 * copies same-named attributes, and ToXmlElement writes the fields back along with the concrete
 * type's full name.
 */
using System;
using System.Collections;
using System.Xml;

namespace UI
{
	public abstract class OptionMap : Hashtable
	{
		public static String TYPENAME = "TypeName";

		public OptionMap()
		{
			Initialize();
		}

		public OptionMap(XmlElement foElement) : this()
		{
			// GetAttribute yields an empty string for an absent attribute.
			foreach(String lsField in this.GetFields())
			{
				if (lsField != null && lsField.Length >0)
					this[lsField] = foElement.GetAttribute(lsField);
			}
		}

		private void Initialize()
		{
			String[] lasFields = GetFields();
			for (int i=0; i<lasFields.Length; i++)
				this[lasFields[i]] = "";
		}


		public XmlElement ToXmlElement(XmlDocument foDocument)
		{
			XmlElement lxmlElement = foDocument.CreateElement(GetOptionType());
			lxmlElement.SetAttribute(TYPENAME, this.GetType().FullName);

			String[] lasFields = GetFields();
			for (int i=0; i<lasFields.Length; i++)
				lxmlElement.SetAttribute(lasFields[i],(String)this[lasFields[i]]);
	
			return lxmlElement;
		}

		public abstract String[] GetFields();
		public abstract String GetOptionType();
		public abstract void SetDefaults();
	}
}
