/*
 * Drives RaptorForm against a disc folder built by FormHarness.MakeDisc: reading the TOC, ripping
 * to WAV, cancelled and failing rips, eject and reload, and the CDDB query. Each test builds its
 * own disc and form, then reads the status bar, the track list and the output folder through
 * reflection.
 */
using System;
using System.IO;
using System.Windows.Forms;
using RaptorAudio.CDDA;
using Xunit;

namespace Raptor.Tests
{
	public class DriveTests
	{
		/// <summary>
		/// The second column, SubItems[1], holds the track length as m:ss, for example 0:07 for a 7
		/// s track.
		/// </summary>
		private static ListView.ListViewItemCollection Tracks(object foForm)
		{
			return FormHarness.Get<ListView>(foForm, "moTracks").Items;
		}

		[Fact]
		public void OpensDiscDataDiscAndEmptyDrive()
		{
			// A drive folder with no tracks reads as no CD, and a lone data file reads as a disc
			// that is not audio. A new MakeDisc call points RAPTOR_CDROM at a fresh root with two
			// tracks.
			String lsRoot = FormHarness.MakeDisc('D');
			Form loForm = FormHarness.NewForm();
			Assert.Equal("No CD found", FormHarness.Status(loForm));
			File.WriteAllText(Path.Combine(lsRoot, "D", "data.bin"), "x");
			FormHarness.Call(loForm, "OpenCD");
			Assert.Equal("Invalid Audio CD", FormHarness.Status(loForm));
			FormHarness.MakeDisc('D', 5, 7);
			FormHarness.Call(loForm, "OpenCD");
			Assert.Equal("CD Ready", FormHarness.Status(loForm));
			Assert.Equal(2, Tracks(loForm).Count);
			Assert.Equal("Track2", Tracks(loForm)[1].Text);
			Assert.Equal("0:07", Tracks(loForm)[1].SubItems[1].Text);
		}

		[Fact]
		public void ExtractsWavAndCancels()
		{
			FormHarness.MakeDisc('D', 1, 2);
			Form loForm = FormHarness.NewForm();
			FormHarness.Get<Control>(loForm, "moOutputTypes").Text = "WAV";
			FormHarness.Get<Control>(loForm, "moAlbumName").Text = "Alb";
			FormHarness.Get<UI.OptionMap>(loForm, "moOptions")[UI.MainOptionMap.CREATEDIR] = "%l/%t";
			Tracks(loForm)[1].Text = "Intro";
			FormHarness.Call(loForm, "ExtractFilesClick");
			Assert.StartsWith("Audio extraction completed in", FormHarness.Status(loForm));
			byte[] loWav = File.ReadAllBytes(Path.Combine(FormHarness.OutDir, "Alb", "Intro.wav"));
			// 2 s = 150 sectors of 2352 bytes, behind the 44-byte header
			Assert.Equal(44 + 150 * 2352, loWav.Length);
			// The RIFF size at byte 4 counts everything after its own 8-byte preamble. The data
			// size at byte 40 counts only the samples.
			Assert.Equal(loWav.Length - 8, BitConverter.ToInt32(loWav, 4));
			Assert.Equal(150 * 2352, BitConverter.ToInt32(loWav, 40));

			File.Delete(Path.Combine(FormHarness.OutDir, "Alb", "Track1.wav"));
			Tracks(loForm)[0].Checked = true;
			// With the cancel flag already set, the rip must report cancellation and leave no
			// Track1.wav behind.
			FormHarness.Set(loForm, "mboolCancelRip", true);
			FormHarness.Call(loForm, "ExtractFilesClick");
			Assert.Equal("Audio extraction canceled", FormHarness.Status(loForm));
			Assert.False(File.Exists(Path.Combine(FormHarness.OutDir, "Alb", "Track1.wav")));
		}

		[Fact]
		public void ClosingWhileRippingCancelsThenCloses()
		{
			FormHarness.MakeDisc('D', 20);
			Form loForm = FormHarness.NewForm();
			FormHarness.Get<Control>(loForm, "moOutputTypes").Text = "WAV";
			Control loStatus = FormHarness.Get<Control>(loForm, "moStatus");
			// The 20 s track keeps the rip running. Once the status shows writing, a posted Close
			// runs and clicks Yes in the dialog it raises. The form must end disposed with no WAV
			// left.
			loStatus.TextChanged += delegate
			{
				if (loStatus.Text.StartsWith("Writing"))
					loForm.BeginInvoke(new MethodInvoker(() => FormHarness.WithDialog(loForm.Close, d => FormHarness.Click(d, "Yes"))));
			};
			FormHarness.Call(loForm, "ExtractFilesClick");
			Assert.True(loForm.IsDisposed);
			Assert.Empty(Directory.GetFiles(FormHarness.OutDir, "*.wav", SearchOption.AllDirectories));
		}

		[Fact]
		public void ReadFailureDeletesFile()
		{
			String lsRoot = FormHarness.MakeDisc('D', 1);
			Form loForm = FormHarness.NewForm();
			FormHarness.Get<Control>(loForm, "moOutputTypes").Text = "WAV";
			// The disc files disappear after the form has read the TOC, so reading track 1 fails.
			foreach (String lsFile in Directory.GetFiles(Path.Combine(lsRoot, "D")))
				File.Delete(lsFile);
			FormHarness.Call(loForm, "ExtractFilesClick");
			Assert.Equal("There was an error reading track 1", FormHarness.Status(loForm));
			Assert.Empty(Directory.GetFiles(FormHarness.OutDir, "*.wav", SearchOption.AllDirectories));
		}

		[Fact]
		public void EjectRemovesAndLoadReopens()
		{
			FormHarness.MakeDisc('D', 1);
			Form loForm = FormHarness.NewForm();
			FormHarness.Call(loForm, "Eject_Click", null, EventArgs.Empty);
			Assert.Empty(Tracks(loForm));
			// CDDrive polls for media once a second, so 1.5 s covers at least one tick that raises
			// CDRemoved.
			FormHarness.Pump(1500);
			Assert.Equal("CD Removed", FormHarness.Status(loForm));
			FormHarness.Call(loForm, "Eject_Click", null, EventArgs.Empty);
			Assert.Equal("CD Ready", FormHarness.Status(loForm));
			Assert.Single(Tracks(loForm));
		}

		[Fact]
		public void DiscIdAndQueryFromToc()
		{
			FormHarness.MakeDisc('D', 5, 7, 9);
			Form loForm = FormHarness.NewForm();
			CDDrive loDrive = FormHarness.Get<CDDrive>(loForm, "moDrive");
			// Starts at 0, 5 and 12 s plus the 150-frame lead-in give offsets 150, 525 and 1050
			// and a total of 23 s. The digit sums 2+7+1+4 give 14 (0e), the length 23-2 gives 21
			// (0015), and there are 3 tracks (03).
			Assert.Equal("cddb query 0e001503 3 150 525 1050 23", loDrive.GetCDDBQuery());
			loDrive.EjectCD();
			Assert.Throws<InvalidOperationException>(() => loDrive.GetCDDBQuery());
		}
	}
}
