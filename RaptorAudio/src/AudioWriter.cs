using System;

namespace RaptorAudio
{
	/// <summary>
	/// Base of every writer RaptorForm rips into: it takes 44.1 kHz, 16-bit stereo PCM through
	/// Write and finishes its file in Close(false); Close(true) ends it as cancelled.
	/// </summary>
	public abstract class AudioWriter
	{
		public abstract void Write(byte[] foBuffer, int fiOffset, int fiCount);

		public abstract void Close(bool fboolCancel);
	}
}
