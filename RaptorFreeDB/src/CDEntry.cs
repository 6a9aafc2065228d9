using System;
using System.Collections.Generic;

namespace RaptorFreeDB
{
	/// <summary>
	/// A disc's entry, parsed from the xmcd text of a read.
	/// </summary>
	public class CDEntry
	{
		private Dictionary<String, String> moFields = new Dictionary<String, String>();

		/// <summary>Tracks in disc order, zero-based.</summary>
		public List<Track> Tracks = new List<Track>();

		internal CDEntry(String[] fasLines)
		{
			foreach (String lsLine in fasLines)
			{
				int liEquals = lsLine.IndexOf('=');
				if (lsLine.StartsWith("#") || liEquals < 0)
					continue;
				// A key repeated over several lines is one value split up, so the parts are joined.
				String lsKey = lsLine.Substring(0, liEquals);
				moFields[lsKey] = GetField(lsKey) + lsLine.Substring(liEquals + 1);
			}
			for (int i=0; moFields.ContainsKey("TTITLE" + i); i++)
				Tracks.Add(new Track(moFields["TTITLE" + i]));
		}

		/// <summary>Artist, the part of DTITLE before " / ".</summary>
		public String GetArtist()
		{
			return SplitTitle(GetField("DTITLE"))[0];
		}

		/// <summary>Album title, the part of DTITLE after " / ".</summary>
		public String GetAlbumTitle()
		{
			return SplitTitle(GetField("DTITLE"))[1];
		}

		/// <summary>DGENRE.</summary>
		public String GetGenre()
		{
			return GetField("DGENRE");
		}

		/// <summary>DYEAR.</summary>
		public String GetYear()
		{
			return GetField("DYEAR");
		}

		private String GetField(String fsKey)
		{
			String lsValue;
			return moFields.TryGetValue(fsKey, out lsValue) ? lsValue : "";
		}

		// Splits "artist / title"; without the separator both are the whole text, as xmcd says.
		internal static String[] SplitTitle(String fsTitle)
		{
			int liSlash = fsTitle.IndexOf(" / ");
			if (liSlash < 0)
				return new String[]{fsTitle, fsTitle};
			return new String[]{fsTitle.Substring(0, liSlash), fsTitle.Substring(liSlash + 3)};
		}
	}

	/// <summary>
	/// One track of an entry.
	/// </summary>
	public class Track
	{
		/// <summary>Track title (TTITLEn).</summary>
		public String Title;

		internal Track(String fsTitle)
		{
			Title = fsTitle;
		}
	}
}
