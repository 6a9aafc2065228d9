using System;
using System.IO;

namespace RaptorAudio
{
	/// <summary>
	/// Writes PCM into a RIFF WAVE file; the header's sizes are set when it is closed.
	/// </summary>
	public class WaveWriter : AudioWriter
	{
		private const int HEADER_SIZE = 44;

		private BinaryWriter moWriter;
		private WaveFormat moFormat;
		private uint miDataSize = 0;

		public WaveWriter(Stream foOutput, WaveFormat foFormat)
		{
			moWriter = new BinaryWriter(foOutput);
			moFormat = foFormat;
			WriteHeader();
		}

		public override void Write(byte[] foBuffer, int fiOffset, int fiCount)
		{
			moWriter.Write(foBuffer, fiOffset, fiCount);
			miDataSize += (uint)fiCount;
		}

		/// <summary>
		/// Sets the header's sizes (unless cancelled) and closes the stream.
		/// </summary>
		public override void Close(bool fboolCancel)
		{
			if (!fboolCancel)
			{
				moWriter.Seek(0, SeekOrigin.Begin);
				WriteHeader();
			}
			moWriter.Close();
		}

		private void WriteHeader()
		{
			moWriter.Write(new char[] {'R','I','F','F'});
			moWriter.Write((uint)(HEADER_SIZE - 8) + miDataSize);
			moWriter.Write(new char[] {'W','A','V','E','f','m','t',' '});
			moWriter.Write(16);
			moWriter.Write(moFormat.wFormatTag);
			moWriter.Write(moFormat.nChannels);
			moWriter.Write(moFormat.nSamplesPerSec);
			moWriter.Write(moFormat.nAvgBytesPerSec);
			moWriter.Write(moFormat.nBlockAlign);
			moWriter.Write(moFormat.wBitsPerSample);
			moWriter.Write(new char[] {'d','a','t','a'});
			moWriter.Write(miDataSize);
		}
	}
}
