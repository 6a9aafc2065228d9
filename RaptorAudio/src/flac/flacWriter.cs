using System;
using System.IO;
using UI;

namespace RaptorAudio.flac
{
	/// <summary>
	/// FLAC at the map's compression level, with the tag's fields as comments.
	/// </summary>
	public class flacWriter : FFmpegWriter
	{
		public flacWriter(Stream foOut, ID3v2 foTag, FLACOptionMap foOptions)
			: base(foOut, foTag, "-c:a flac -compression_level " + foOptions[FLACOptionMap.COMPRESSION] + " -f flac")
		{
		}
	}
}
