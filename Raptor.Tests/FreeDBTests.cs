/*
 * Checks RaptorForm's album lookup against a local FreeDBServer that answers from the stubs/freedb
 * folder. Each test gets its own server on a free port, started in the constructor and stopped in
 * Dispose. Its form's options point at that server, so a lookup runs as the form loads.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using FreeDB;
using Xunit;

namespace Raptor.Tests
{
	/// <summary>
	/// The FreeDB lookup against the stand-in server serving stubs/freedb.
	/// </summary>
	public class FreeDBTests : IDisposable
	{
		private FreeDBServer moServer;
		private String msSite;

		public FreeDBTests()
		{
			// Port 0 asks the system for a free port. The listener is stopped so the server can
			// bind that port.
			TcpListener loFree = new TcpListener(IPAddress.Loopback, 0);
			loFree.Start();
			int liPort = ((IPEndPoint)loFree.LocalEndpoint).Port;
			loFree.Stop();
			String lsDir = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test binaries until it finds a folder holding stubs/freedb.
			while (!Directory.Exists(Path.Combine(lsDir, "stubs", "freedb")))
				lsDir = Path.GetDirectoryName(lsDir.TrimEnd(Path.DirectorySeparatorChar));
			moServer = new FreeDBServer(liPort, Path.Combine(lsDir, "stubs", "freedb"));
			moServer.Start();
			// This is the host:port form that the WebAddr option takes.
			msSite = "localhost:" + liPort;
		}

		public void Dispose()
		{
			moServer.Stop();
		}

		private static String Text(object foForm, String fsField)
		{
			return FormHarness.Get<Control>(foForm, fsField).Text;
		}

		private static String[] Titles(object foForm)
		{
			return FormHarness.Get<ListView>(foForm, "moTracks").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		[Fact]
		public void OpenSampleDisc_FillsAlbumAndTitles()
		{
			FormHarness.MakeDisc('D', 5, 7, 9);
			object loForm = FormHarness.NewForm(msSite);
			Assert.Equal("The Sample Tones", Text(loForm, "moArtistName"));
			Assert.Equal("Three Short Sines", Text(loForm, "moAlbumName"));
			Assert.Equal("Rock", Text(loForm, "moGenreName"));
			Assert.Equal("2004", Text(loForm, "moAlbumYear"));
			// TTITLE2 is split over two lines in the entry.
			Assert.Equal(new[]{"First Tone", "Second Tone", "The Third Tone, Which Has a Title Long Enough to Go On Over Two Lines"}, Titles(loForm));
			// A second, explicit query must succeed and keep all three titles.
			FormHarness.Call(loForm, "queryCDDBClick");
			Assert.Equal("Query Successful", FormHarness.Status(loForm));
			Assert.Equal(3, Titles(loForm).Length);
		}

		[Fact]
		public void DiscUnderTwoCategories_TakesFirst()
		{
			FormHarness.MakeDisc('D', 5, 7);
			object loForm = FormHarness.NewForm(msSite);
			Assert.Equal("Folk Pair", Text(loForm, "moAlbumName"));
			Assert.Equal(new[]{"Folk One", "Folk Two"}, Titles(loForm));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void UnknownDiscOrStoppedServer_ListsTocTracks(bool fboolStopped)
		{
			// 4 s gives a disc ID the server has no entry for (202).
			FormHarness.MakeDisc('D', fboolStopped ? new[]{5, 7, 9} : new[]{4});
			// With the server stopped the lookup cannot connect. Either way the form keeps a blank
			// artist and the default TrackN titles from the TOC.
			if (fboolStopped)
				moServer.Stop();
			object loForm = FormHarness.NewForm(msSite);
			FormHarness.Call(loForm, "queryCDDBClick");
			Assert.Equal("Unable to query CDDB", FormHarness.Status(loForm));
			Assert.Equal("", Text(loForm, "moArtistName"));
			Assert.Equal(fboolStopped ? new[]{"Track1", "Track2", "Track3"} : new[]{"Track1"}, Titles(loForm));
		}
	}
}
