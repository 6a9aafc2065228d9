using System;
using System.Collections.Generic;

namespace RaptorFreeDB
{
	/// <summary>
	/// One query match: the category and disc ID that begin its "categ discid artist / title" line.
	/// </summary>
	public class QueryResult
	{
		/// <summary>Category the entry is filed under.</summary>
		public String Category;
		/// <summary>Disc ID.</summary>
		public String Discid;

		internal QueryResult(String fsLine)
		{
			String[] lasParts = fsLine.Split(' ');
			Category = lasParts[0];
			Discid = lasParts[1];
		}
	}

	/// <summary>
	/// The matches of a 210 or 211 query, in the server's order.
	/// </summary>
	public class QueryResultCollection : List<QueryResult>
	{
	}
}
