using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Raptor.Tests
{
	/// <summary>
	/// Rips a made disc through RaptorForm into each encoded type and reads the files back with
	/// ffprobe and ffmpeg.
	/// </summary>
	public class EncoderTests
	{
		// Rips track 1 (3 s) of a fresh disc as fsType, after setting the key/value pairs
		// fasOptions in the option map field fsMap. Returns the output file.
		private static String Rip(String fsType, String fsArtist, String fsMap = null, params String[] fasOptions)
		{
			FormHarness.MakeDisc('D', 3);
			Form loForm = FormHarness.NewForm();
			try
			{
				FormHarness.Get<Control>(loForm, "moOutputTypes").Text = fsType;
				FormHarness.Get<Control>(loForm, "moArtistName").Text = fsArtist;
				FormHarness.Get<Control>(loForm, "moAlbumName").Text = "The \"Album\"";
				FormHarness.Get<ListView>(loForm, "moTracks").Items[0].Text = "Song One";
				for (int i = 0; i < fasOptions.Length; i += 2)
					FormHarness.Get<Hashtable>(loForm, fsMap)[fasOptions[i]] = fasOptions[i + 1];
				FormHarness.Call(loForm, "ExtractFilesClick");
			}
			finally
			{
				loForm.Close();
			}
			return Directory.GetFiles(FormHarness.OutDir, "*", SearchOption.AllDirectories)[0];
		}

		private static byte[] Run(String fsExe, String fsArgs)
		{
			ProcessStartInfo loInfo = new ProcessStartInfo(fsExe, fsArgs);
			loInfo.UseShellExecute = false;
			loInfo.RedirectStandardOutput = true;
			using (Process loProcess = Process.Start(loInfo))
			{
				MemoryStream loOut = new MemoryStream();
				loProcess.StandardOutput.BaseStream.CopyTo(loOut);
				loProcess.WaitForExit();
				return loOut.ToArray();
			}
		}

		private static String Probe(String fsFile)
		{
			return Encoding.UTF8.GetString(Run("ffprobe", "-v error -show_format -show_streams \"" + fsFile + "\""));
		}

		// A value of the [FORMAT] section.
		private static double Value(String fsProbe, String fsKey)
		{
			int liStart = fsProbe.IndexOf("\n" + fsKey + "=", fsProbe.IndexOf("[FORMAT]")) + fsKey.Length + 2;
			return Double.Parse(fsProbe.Substring(liStart, fsProbe.IndexOf('\n', liStart) - liStart),
				System.Globalization.CultureInfo.InvariantCulture);
		}

		[Theory]
		[InlineData("MP3", ".mp3", "mp3")]
		[InlineData("OGG", ".ogg", "ogg")]
		[InlineData("FLAC", ".flac", "flac")]
		[InlineData("M4A", ".m4a", "mov,mp4,m4a,3gp,3g2,mj2")]
		[InlineData("WMA", ".wma", "asf")]
		public void RipGivesFormatLengthAndTags(String fsType, String fsExtension, String fsFormat)
		{
			String lsFile = Rip(fsType, "Any Artist");
			String lsProbe = Probe(lsFile);

			Assert.EndsWith(fsExtension, lsFile);
			Assert.Contains("format_name=" + fsFormat + "\n", lsProbe);
			Assert.InRange(Value(lsProbe, "duration"), 2.95, 3.1);
			Assert.Contains("TAG:artist=Any Artist", lsProbe, StringComparison.OrdinalIgnoreCase);
			Assert.Contains("TAG:album=The \"Album\"", lsProbe, StringComparison.OrdinalIgnoreCase);
			Assert.Contains("TAG:title=Song One", lsProbe, StringComparison.OrdinalIgnoreCase);
			if (fsType == "MP3")
				Assert.Equal("ID3", Encoding.ASCII.GetString(File.ReadAllBytes(lsFile), 0, 3));
		}

		[Fact]
		public void LossySettingsChangeTheEncoding()
		{
			// Constant 32 and 320 kbit/s from the first and last bitrate positions; no artist means
			// no ID3 tag, so the file starts with an MP3 frame.
			String lsLow = Rip("MP3", "", "moMP3Options", "Bitrate", "0", "RestrictCBR", "True");
			Assert.Equal(0xFF, File.ReadAllBytes(lsLow)[0]);
			Assert.InRange(Value(Probe(lsLow), "bit_rate"), 31000, 34000);
			Assert.InRange(Value(Probe(Rip("MP3", "", "moMP3Options", "Bitrate", "11", "RestrictCBR", "True")), "bit_rate"), 310000, 330000);

			// The quality target: 9 is larger than 0, and MonoEncode gives one channel.
			String lsBest = Probe(Rip("OGG", "", "moOGGOptions", "TargetBitrate", "False", "TargetQuality", "True", "Quality", "9"));
			String lsWorst = Probe(Rip("OGG", "", "moOGGOptions", "TargetBitrate", "False", "TargetQuality", "True", "Quality", "0", "MonoEncode", "True"));
			Assert.True(Value(lsBest, "bit_rate") > 2 * Value(lsWorst, "bit_rate"));
			Assert.Contains("channels=2", lsBest);
			Assert.Contains("channels=1", lsWorst);
		}

		[Fact]
		public void FlacDecodesToTheRippedSamples()
		{
			String lsFile = Rip("FLAC", "", "moFLACOptions", "Compression", "8");
			String lsDisc = Environment.GetEnvironmentVariable("RAPTOR_CDROM");
			byte[] laoSource = Run("ffmpeg", "-v error -i \"" + Path.Combine(lsDisc, "D", "track01.wav") + "\" -f s16le -");
			Assert.Equal(3 * 44100 * 4, laoSource.Length);
			Assert.Equal(laoSource, Run("ffmpeg", "-v error -i \"" + lsFile + "\" -f s16le -"));
		}
	}
}
