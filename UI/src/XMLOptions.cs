/*
 * Loads and saves the program's option maps as XML: a root element holding an optionmaps element,
 * with one child element per OptionMap. Reading hands each child to OptionMapFactory and files the
 * result in a Hashtable under its GetOptionType() string. Save writes each map from such a table
 * back under a new config root through ToXmlElement, so the table and the file format are all the
 * two halves share.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;

namespace UI
{
	/// <summary>
	/// XMLOptions is responsible for reading and writing an XML file.
	/// </summary> 
	public class XMLOptions
	{
		XmlDocument moDocument;

		public XMLOptions()
		{
		}

		//
		//--- File Operations
		//-----

		public Hashtable ReadXMLIntoHash(string fsFileName)
		{		
			// A missing file yields an empty table instead of an error.
			if(!File.Exists(fsFileName))
				return new Hashtable();

			Hashtable loProperties = new Hashtable();

			moDocument = new XmlDocument();
			// With no resolver, loading does not fetch external resources such as a referenced
			// DTD.
			moDocument.XmlResolver = null;
			moDocument.Load(fsFileName);

			XmlElement loRootElement = moDocument.DocumentElement;
			
			XmlNodeList loOptionMapsList = loRootElement.GetElementsByTagName("optionmaps");

			if( loOptionMapsList != null && loOptionMapsList.Count > 0 )
			{
				XmlElement loOptionMapsElt = (XmlElement) loOptionMapsList[0];
				XmlNodeList loOptionMaps = loOptionMapsElt.ChildNodes;

				if(loOptionMaps != null)
				{
					for(int i=0; i < loOptionMaps.Count; i++)
					{
						XmlElement loOptionMapElement = (XmlElement)loOptionMaps[i];
						OptionMap loOptionMap = OptionMapFactory.GetInstance().CreateOptionMap(loOptionMapElement);

						if(loOptionMap != null)
							loProperties[ loOptionMap.GetOptionType()] = loOptionMap;
					}
				}
			}

			return loProperties;
		}

		public void Save( Hashtable foOptions, string fsFileName)
		{

			moDocument = new XmlDocument();

			//
			//--- Create the XML elements
			//-----
			XmlDeclaration loDec = moDocument.CreateXmlDeclaration ("1.0", "utf-8", null); 
			XmlElement loConfigElement = moDocument.CreateElement("config");
			moDocument.InsertBefore(loDec, moDocument.DocumentElement);
			moDocument.AppendChild(loConfigElement);

			XmlElement loOptionMaps = moDocument.CreateElement("optionmaps");
			loConfigElement.AppendChild(loOptionMaps);
			foreach(string lsKey in foOptions.Keys)
			{
				OptionMap loOptionMap = (OptionMap)foOptions[lsKey];	
				loOptionMaps.AppendChild(loOptionMap.ToXmlElement( moDocument ));
			}
			moDocument.Normalize();
			moDocument.Save(fsFileName);
		}
	}
}
