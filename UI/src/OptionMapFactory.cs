/*
 * Builds an OptionMap from an XML element by finding, in this assembly, the type named by its
 * OptionMap.TYPENAME attribute and calling that type's constructor that takes the element; one
 * shared factory instance serves all callers.
 */
using System;
using System.Xml;
namespace UI
{
	public class OptionMapFactory
	{
		static private OptionMapFactory moFactory = null;

		public static OptionMapFactory GetInstance()
		{
			if(moFactory == null)
				moFactory = new OptionMapFactory();
			return moFactory;
		}

		private OptionMapFactory()
		{
		}

		public OptionMap CreateOptionMap(XmlElement foElement)
		{
			// The attribute must hold a namespace-qualified type name from this assembly, or
			// loType is null and the method returns null.
			Type loType = this.GetType().Assembly.GetType(foElement.GetAttribute(OptionMap.TYPENAME));
			
			if(loType != null )
			{
				object[] loParams = new object[]{foElement};
				OptionMap loOptionMap = (OptionMap)Activator.CreateInstance(loType, loParams);
				return loOptionMap;
			}
			else
				return null;
		}
	}
}
