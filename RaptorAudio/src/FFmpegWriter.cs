using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using UI;

namespace RaptorAudio
{
	/// <summary>
	/// Encodes the PCM with ffmpeg into a temp file, which Close(false) copies into the target
	/// stream. A file (not a pipe) lets the muxers seek back to fill in their headers.
	/// </summary>
	public abstract class FFmpegWriter : AudioWriter
	{
		private static String[] BITRATES = { "32", "48", "64", "80", "96", "112", "128", "160", "192", "224", "256", "320" };

		private Stream moOut;
		private Process moProcess;
		private String msTemp = Path.GetTempFileName();

		/// <summary>
		/// Starts ffmpeg with fsArgs as the encoder and muxer options; the tag, when given,
		/// becomes the file's artist, album, title and encoded-by metadata.
		/// </summary>
		protected FFmpegWriter(Stream foOut, ID3v2 foTag, String fsArgs)
		{
			moOut = foOut;
			if (foTag != null)
				fsArgs += Meta("artist", foTag.Artist) + Meta("album", foTag.Album) +
					Meta("title", foTag.Title) + Meta("encoded_by", foTag.Encoded);
			ProcessStartInfo loInfo = new ProcessStartInfo("ffmpeg",
				"-v error -f s16le -ar 44100 -ac 2 -i pipe:0 " + fsArgs + " -y " + Quote(msTemp));
			loInfo.UseShellExecute = false;
			loInfo.RedirectStandardInput = true;
			moProcess = Process.Start(loInfo);
		}

		/// <summary>
		/// Codec and rate options from a lossy map. fsQuality formats the quality mode with
		/// {0} = 9..0 (high to low), {1} = 1..10, {2} = 0.2..2.0, {3} = a bitrate (64..320);
		/// fsFree and fsCBR are added in bitrate mode ({0} = the bitrate) without and with
		/// RestrictCBR.
		/// </summary>
		protected static String Lossy(OptionMap foOptions, String fsCodec, String fsQuality, String fsFree, String fsCBR)
		{
			String lsArgs = "-c:a " + fsCodec + " ";
			if (IsTrue(foOptions[LossyOptionMap.TARGETQUALITY]))
			{
				int liQuality = Int32.Parse((String)foOptions[LossyOptionMap.QUALITY]);
				lsArgs += String.Format(CultureInfo.InvariantCulture, fsQuality,
					9 - liQuality, liQuality + 1, (liQuality + 1) / 5.0, BITRATES[liQuality + 2]);
			}
			else
				lsArgs += String.Format("-b:a {0}k " + (IsTrue(foOptions[LossyOptionMap.RESTRICTCBR]) ? fsCBR : fsFree),
					BITRATES[Int32.Parse((String)foOptions[LossyOptionMap.BITRATE])]);
			if (IsTrue(foOptions[LossyOptionMap.MONOENCODE]))
				lsArgs += " -ac 1";
			return lsArgs;
		}

		/// <summary>
		/// True for "true" in any case, as the maps store it.
		/// </summary>
		protected static bool IsTrue(Object foValue)
		{
			return "true".Equals(((String)foValue).ToLower());
		}

		private static String Meta(String fsKey, String fsValue)
		{
			return " -metadata " + Quote(fsKey + "=" + fsValue);
		}

		// Mono splits the command line the way a POSIX shell does inside double quotes.
		private static String Quote(String fsValue)
		{
			return "\"" + fsValue.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		public override void Write(byte[] foBuffer, int fiOffset, int fiCount)
		{
			moProcess.StandardInput.BaseStream.Write(foBuffer, fiOffset, fiCount);
		}

		/// <summary>
		/// Finishes the file into the target stream, or when cancelled kills ffmpeg and writes
		/// nothing. Either way the target stream is closed and the temp file deleted.
		/// </summary>
		public override void Close(bool fboolCancel)
		{
			if (fboolCancel)
				moProcess.Kill();
			else
				moProcess.StandardInput.Close();
			moProcess.WaitForExit();
			if (!fboolCancel)
			{
				using (FileStream loTemp = File.OpenRead(msTemp))
					loTemp.CopyTo(moOut);
			}
			moOut.Close();
			moProcess.Close();
			File.Delete(msTemp);
		}
	}
}
