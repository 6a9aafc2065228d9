using System;
using System.Net;
using System.Text;

namespace RaptorFreeDB
{
	/// <summary>
	/// FreeDB client: sends CDDB commands over HTTP to the server's cddb.cgi.
	/// </summary>
	public class FreedbHelper
	{
		private String msSite;

		/// <summary>User name sent in the hello.</summary>
		public String UserName;
		/// <summary>Host name sent in the hello.</summary>
		public String Hostname;
		/// <summary>Client name sent in the hello.</summary>
		public String ClientName;
		/// <summary>Client version sent in the hello.</summary>
		public String Version;

		/// <summary>
		/// Sets the server as "host" or "host:port".
		/// </summary>
		public void SetDefaultSiteAddress(String fsSite)
		{
			msSite = fsSite;
		}

		/// <summary>
		/// Sends a "cddb query". 200 fills foResult; 210 and 211 fill foResults. Returns the status code.
		/// </summary>
		public String Query(String fsQuery, out QueryResult foResult, out QueryResultCollection foResults)
		{
			String[] lasLines = Send(fsQuery);
			String lsStatus = lasLines[0].Substring(0, 3);
			foResult = null;
			foResults = new QueryResultCollection();
			if (lsStatus == "200")
				foResult = new QueryResult(lasLines[0].Substring(4));
			else if (lsStatus == "210" || lsStatus == "211")
				for (int i=1; i<lasLines.Length && lasLines[i] != "."; i++)
					foResults.Add(new QueryResult(lasLines[i]));
			return lsStatus;
		}

		/// <summary>
		/// Sends a "cddb read" for the match; 210 fills foEntry. Returns the status code.
		/// </summary>
		public String Read(QueryResult foResult, out CDEntry foEntry)
		{
			String[] lasLines = Send("cddb read " + foResult.Category + " " + foResult.Discid);
			String lsStatus = lasLines[0].Substring(0, 3);
			foEntry = null;
			if (lsStatus == "210")
				foEntry = new CDEntry(lasLines);
			return lsStatus;
		}

		private String[] Send(String fsCommand)
		{
			String lsHello = UserName + " " + Hostname + " " + ClientName + " " + Version;
			String lsUrl = "http://" + msSite + "/~cddb/cddb.cgi?cmd=" + WebUtility.UrlEncode(fsCommand) +
				"&hello=" + WebUtility.UrlEncode(lsHello) + "&proto=6";
			using (WebClient loClient = new WebClient())
			{
				// Protocol level 6 answers in UTF-8.
				loClient.Encoding = Encoding.UTF8;
				return loClient.DownloadString(lsUrl).Replace("\r", "").Split('\n');
			}
		}
	}
}
