using System;
using System.IO;
using UI;

namespace RaptorAudio.WMA
{
	/// <summary>
	/// Windows Media Audio 2 with tags. It has no quality scale, so the quality target picks a
	/// bitrate from 64 to 320 kbit/s.
	/// </summary>
	public class WmaWriter : FFmpegWriter
	{
		public WmaWriter(Stream foOut, ID3v2 foTag, WMAOptionMap foOptions)
			: base(foOut, foTag, Lossy(foOptions, "wmav2", "-b:a {3}k", "", "") + " -f asf")
		{
		}
	}
}
