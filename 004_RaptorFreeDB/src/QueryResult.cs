using System;
using System.Collections.Generic;

namespace RaptorFreeDB
{
	/// <summary>
	/// One query match, parsed from "categ discid artist / title".
	/// </summary>
	public class QueryResult
	{
		/// <summary>Category the entry is filed under.</summary>
		public String Category;
		/// <summary>Disc ID.</summary>
		public String Discid;
		/// <summary>Artist.</summary>
		public String Artist;
		/// <summary>Album title.</summary>
		public String Title;

		internal QueryResult(String fsLine)
		{
			String[] lasParts = fsLine.Split(new char[]{' '}, 3);
			Category = lasParts[0];
			Discid = lasParts[1];
			String[] lasTitle = CDEntry.SplitTitle(lasParts.Length > 2 ? lasParts[2] : "");
			Artist = lasTitle[0];
			Title = lasTitle[1];
		}
	}

	/// <summary>
	/// The matches of a 210 or 211 query, in the server's order.
	/// </summary>
	public class QueryResultCollection : List<QueryResult>
	{
	}
}
