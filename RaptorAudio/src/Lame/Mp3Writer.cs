using System;
using System.IO;
using UI;

namespace RaptorAudio.Lame
{
	/// <summary>
	/// MP3 through LAME, appended after whatever (an ID3v2 tag) the stream already holds.
	/// </summary>
	public class Mp3Writer : FFmpegWriter
	{
		/// <summary>
		/// The file name is not needed: the frames go into the stream.
		/// </summary>
		public Mp3Writer(Stream foOut, String fsFileName, MP3OptionMap foOptions)
			: base(foOut, null, Lossy(foOptions, "libmp3lame", "-q:a {0}", "-abr 1", "") +
				" -compression_level " + Level(foOptions) + " -id3v2_version 0 -f mp3")
		{
		}

		// LAME's algorithm quality: 2 is its high, 7 its fast setting. The fast VBR mode applies
		// to the quality (VBR) target.
		private static String Level(OptionMap foOptions)
		{
			String lsSpeed = IsTrue(foOptions[LossyOptionMap.TARGETQUALITY]) && "Fast".Equals(foOptions[LossyOptionMap.VBR_MODE])
				? "Fast" : (String)foOptions[LossyOptionMap.ENCODERQUALITY];
			return lsSpeed == "High" ? "2" : lsSpeed == "Fast" ? "7" : "5";
		}
	}
}
