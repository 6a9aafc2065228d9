/*
 * Holds constant version, company and product strings and has no other state or behavior.
 */
using System;
namespace ProductInfo
{
	public class GarsaniaInfo
	{
        public const string Version = "1.2";
        public const string Company = "Garsania Audio";
        public const string Product = "Garsania Audio";
        
		public GarsaniaInfo()
		{
		}
	}
}
