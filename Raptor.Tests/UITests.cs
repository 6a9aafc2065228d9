/*
 * Exercises RaptorForm's windows and saved state: a second program start, the options and encoder
 * dialogs driven through WithDialog, and config.xml written on exit and read by a new form. It
 * also covers track-list checking, label edits and the About box. Dialog values reach the form's
 * option maps only through OK.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static Raptor.Tests.FormHarness;

namespace Raptor.Tests
{
	public class UITests
	{
		[Fact]
		public void SecondStartOpensNoWindowAndLeavesTheFirstRunning()
		{
			MakeDisc('D');
			// The program runs under mono as its own process and inherits this process's
			// RAPTOR_CDROM value.
			ProcessStartInfo loStart = new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramDir, "Raptor.exe") + "\"");
			loStart.UseShellExecute = false;
			using (Process loFirst = Process.Start(loStart))
			{
				try
				{
					System.Threading.Thread.Sleep(4000);
					using (Process loSecond = Process.Start(loStart))
					{
						// The second start must exit on its own within 15 s with code 0 while the
						// first keeps running. Kill in finally ends the first either way.
						Assert.True(loSecond.WaitForExit(15000));
						Assert.Equal(0, loSecond.ExitCode);
					}
					Assert.False(loFirst.HasExited);
				}
				finally
				{
					loFirst.Kill();
				}
			}
		}

		[Fact]
		public void OptionsDialogStoresOnOkOnly()
		{
			MakeDisc('D');
			Main.RaptorForm loForm = NewForm();
			// Cancel must leave CreateDir at its default of %t.
			WithDialog(() => Call(loForm, "SetOptions", null, EventArgs.Empty), d =>
			{
				Assert.Equal("Options", d.Text);
				Find(d, c => c.Name == "CreateDir").Text = "%a\\%l\\%t";
				Click(d, "Cancel");
			});
			Hashtable loOptions = Get<Hashtable>(loForm, "moOptions");
			Assert.Equal("%t", loOptions["CreateDir"]);
			WithDialog(() => Call(loForm, "SetOptions", null, EventArgs.Empty), d =>
			{
				Find(d, c => c.Name == "WebAddr").Text = "localhost:8880";
				Find(d, c => c.Name == "CreateDir").Text = "%a\\%l\\%t";
				((CheckBox)Find(d, c => c is CheckBox)).Checked = true;
				Click(d, "OK");
			});
			Assert.Equal("localhost:8880", loOptions["WebAddr"]);
			Assert.Equal("%a\\%l\\%t", loOptions["CreateDir"]);
			Assert.Equal("True", loOptions["QueryCDDB"]);
			loForm.Dispose();
		}

		[Fact]
		public void EncoderDialogsFollowTheOutputType()
		{
			MakeDisc('D');
			Main.RaptorForm loForm = NewForm();
			ComboBox loTypes = Get<ComboBox>(loForm, "moOutputTypes");
			loTypes.Text = "WAV";
			// WAV has no encoder settings, so the settings button is disabled; WMA enables it.
			Assert.False(Get<Button>(loForm, "moEncodeConfig").Enabled);
			loTypes.Text = "WMA";
			Assert.True(Get<Button>(loForm, "moEncodeConfig").Enabled);
			WithDialog(() => Call(loForm, "SetEncoderConfig", null, EventArgs.Empty), d =>
			{
				Assert.Equal("Windows Media Audio Settings", d.Text);
				Assert.False(Find(d, c => c.Name == "EncoderValues").Enabled);
				Assert.False(Find(d, c => c is CheckBox).Enabled);
				((TrackBar)Find(d, c => c is TrackBar && ((TrackBar)c).Maximum == 11)).Value = 9;
				Click(d, "OK");
			});
			Assert.Equal("9", Get<Hashtable>(loForm, "moWMAOptions")["Bitrate"]);
			loTypes.Text = "FLAC";
			WithDialog(() => Call(loForm, "SetEncoderConfig", null, EventArgs.Empty), d =>
			{
				TrackBar loLevel = (TrackBar)Find(d, c => c is TrackBar);
				// FLAC compression defaults to 5, and Cancel keeps it.
				Assert.Equal(5, loLevel.Value);
				loLevel.Value = 8;
				Click(d, "Cancel");
			});
			Assert.Equal("5", Get<Hashtable>(loForm, "moFLACOptions")["Compression"]);
			loForm.Dispose();
		}

		[Fact]
		public void ExitKeepsEveryOptionMapAndTheOutputTypeForTheNextStart()
		{
			MakeDisc('D');
			Main.RaptorForm loForm = NewForm();
			Get<ComboBox>(loForm, "moOutputTypes").Text = "OGG";
			Get<Hashtable>(loForm, "moOGGOptions")["Quality"] = "8";
			// Exit writes config.xml with one element per option map. A RaptorForm built without
			// NewForm then reads that file back.
			Call(loForm, "FileExit_Clicked", null, EventArgs.Empty);
			String lsConfig = File.ReadAllText(Path.Combine(ProgramDir, "config.xml"));
			foreach (String lsMap in new String[] { "mainoptions", "mp3options", "wmaoptions", "oggoptions", "mp4options", "flacoptions" })
				Assert.Contains("<" + lsMap + " ", lsConfig);

			Main.RaptorForm loNext = new Main.RaptorForm();
			Assert.Equal("OGG", Get<ComboBox>(loNext, "moOutputTypes").Text);
			Assert.Equal("8", Get<Hashtable>(loNext, "moOGGOptions")["Quality"]);
			// The generated output folder name also survives the restart.
			Assert.Equal(Get<Hashtable>(loForm, "moOptions")["OurDir"], Get<Hashtable>(loNext, "moOptions")["OurDir"]);
			loNext.Dispose();
		}

		[Fact]
		public void TrackListChecksAllAndRefusesABlankTitle()
		{
			MakeDisc('D', 1, 2);
			Main.RaptorForm loForm = NewForm();
			ListView loTracks = Get<ListView>(loForm, "moTracks");
			Call(loForm, "SelectAll", null, EventArgs.Empty);
			Assert.Equal(2, loTracks.CheckedItems.Count);
			Call(loForm, "UnselectAll", null, EventArgs.Empty);
			Assert.Empty(loTracks.CheckedItems);
			// A title of spaces only is refused by cancelling the edit, while a real name passes.
			LabelEditEventArgs loBlank = new LabelEditEventArgs(0, "  ");
			Call(loForm, "EditTrack", loTracks, loBlank);
			Assert.True(loBlank.CancelEdit);
			LabelEditEventArgs loName = new LabelEditEventArgs(0, "Intro");
			Call(loForm, "EditTrack", loTracks, loName);
			Assert.False(loName.CancelEdit);
			loForm.Dispose();
		}

		[Fact]
		public void AboutShowsTitleVersionAndLinks()
		{
			MakeDisc('D');
			Main.RaptorForm loForm = NewForm();
			// WithDialog returns the dialog it found, so its title can still be checked after it
			// has closed.
			Form loAbout = WithDialog(() => Call(loForm, "AboutClicked", null, EventArgs.Empty), d =>
			{
				Assert.NotNull(Find(d, c => c.Text == "Version 1.2"));
				Assert.NotNull(Find(d, c => c is LinkLabel && c.Text == "Raptor Audio Website"));
				d.Close();
			});
			Assert.Equal("Raptor - About", loAbout.Text);
			loForm.Dispose();
		}
	}
}
