using System;
using System.IO;
using System.Text;

namespace RaptorAudio
{
	/// <summary>
	/// A track's tag: artist, album, title and encoder, written as an ID3v2.3 tag.
	/// </summary>
	public class ID3v2
	{
		private String msArtist;
		private String msAlbum;
		private String msTitle;
		private String msEncoded;

		public String Artist
		{
			get { return msArtist; }
			set { msArtist = value; }
		}

		public String Album
		{
			get { return msAlbum; }
			set { msAlbum = value; }
		}

		public String Title
		{
			get { return msTitle; }
			set { msTitle = value; }
		}

		public String Encoded
		{
			get { return msEncoded; }
			set { msEncoded = value; }
		}

		/// <summary>
		/// Writes the tag (TPE1, TALB, TIT2, TENC text frames; empty fields left out) at the
		/// stream's position.
		/// </summary>
		public void WriteID3ToStream(Stream foStream)
		{
			MemoryStream loFrames = new MemoryStream();
			WriteFrame(loFrames, "TPE1", msArtist);
			WriteFrame(loFrames, "TALB", msAlbum);
			WriteFrame(loFrames, "TIT2", msTitle);
			WriteFrame(loFrames, "TENC", msEncoded);
			int liSize = (int)loFrames.Length;
			// version 2.3.0, no flags, then the size as four 7-bit bytes
			byte[] loHeader = { (byte)'I', (byte)'D', (byte)'3', 3, 0, 0,
				(byte)(liSize >> 21 & 0x7F), (byte)(liSize >> 14 & 0x7F), (byte)(liSize >> 7 & 0x7F), (byte)(liSize & 0x7F) };
			foStream.Write(loHeader, 0, loHeader.Length);
			loFrames.WriteTo(foStream);
		}

		/// <summary>
		/// A text frame in UTF-16 with byte order mark (encoding 1).
		/// </summary>
		private void WriteFrame(MemoryStream foFrames, String fsId, String fsText)
		{
			if (fsText == null || fsText.Length == 0)
				return;
			byte[] loText = Encoding.Unicode.GetBytes("\uFEFF" + fsText);
			int liSize = loText.Length + 1;
			byte[] loHeader = Encoding.ASCII.GetBytes(fsId + "    ");
			loHeader[4] = (byte)(liSize >> 24);
			loHeader[5] = (byte)(liSize >> 16);
			loHeader[6] = (byte)(liSize >> 8);
			loHeader[7] = (byte)liSize;
			foFrames.Write(loHeader, 0, 8);
			foFrames.Write(new byte[] { 0, 0, 1 }, 0, 3);
			foFrames.Write(loText, 0, loText.Length);
		}
	}
}
