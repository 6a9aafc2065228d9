/*
 * Plays a two-track disc through RaptorForm and checks the status and time label as CDPlayer's
 * one-second timer advances, pauses and moves to the next track.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace Raptor.Tests
{
	public class PlayerTests
	{
		[Fact]
		public void PlaysPausesAndMovesToNextTrack()
		{
			FormHarness.MakeDisc('D', 2, 3);
			Form loForm = FormHarness.NewForm();
			Control loTime = FormHarness.Get<Control>(loForm, "moTrackTime");
			FormHarness.Call(loForm, "PlayTrack", 0);
			Assert.Equal("Playing Track1", FormHarness.Status(loForm));
			FormHarness.Pump(1300);
			Assert.Equal("0:01/0:02", loTime.Text);
			// Pause stops the timer, so the label stays put. The second call resumes, and the 2 s
			// track runs on into Track2.
			FormHarness.Call(loForm, "Pause");
			FormHarness.Pump(1500);
			Assert.Equal("0:01/0:02", loTime.Text);
			FormHarness.Call(loForm, "Pause");
			FormHarness.Pump(1500);
			Assert.Equal("Playing Track2", FormHarness.Status(loForm));
			Assert.Equal("0:00/0:03", loTime.Text);
			UI.HSkinnedSlider loPosition = FormHarness.Get<UI.HSkinnedSlider>(loForm, "moTrackPos");
			Assert.Equal(3, loPosition.Maximum);
			loPosition.Value = 2;
			Assert.Equal("0:02/0:03", loTime.Text);
			FormHarness.Call(loForm, "StopTrack");
			Assert.False(loTime.Visible);
		}

		[Fact]
		public void ReopenedDiscShowsVolume()
		{
			FormHarness.MakeDisc('D', 1);
			UI.HSkinnedSlider loVolume = FormHarness.Get<UI.HSkinnedSlider>(FormHarness.NewForm(), "moVolume");
			loVolume.Value = 1234;
			// NewForm deletes config.xml first, so the 1234 cannot come from saved options.
			loVolume = FormHarness.Get<UI.HSkinnedSlider>(FormHarness.NewForm(), "moVolume");
			Assert.Equal(1234, loVolume.Value);
		}
	}
}
