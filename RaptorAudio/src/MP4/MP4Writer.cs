using System;
using System.IO;
using UI;

namespace RaptorAudio.MP4
{
	/// <summary>
	/// AAC in an .m4a file at the given name, with tags.
	/// </summary>
	public class MP4Writer : FFmpegWriter
	{
		public MP4Writer(String fsFileName, ID3v2 foTag, MP4OptionMap foOptions)
			: base(new FileStream(fsFileName, FileMode.Create, FileAccess.Write), foTag, Lossy(foOptions, "aac", "-q:a {2}", "", "") + " -f ipod")
		{
		}
	}
}
