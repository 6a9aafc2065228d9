using System;
using System.IO;
using UI;

namespace RaptorAudio.OggVorbis
{
	/// <summary>
	/// Ogg Vorbis with the tag's fields as comments.
	/// </summary>
	public class VorbisWriter : FFmpegWriter
	{
		public VorbisWriter(Stream foOut, ID3v2 foTag, OGGOptionMap foOptions)
			: base(foOut, foTag, Lossy(foOptions, "libvorbis", "-q:a {1}", "", "-minrate {0}k -maxrate {0}k") + " -f ogg")
		{
		}
	}
}
