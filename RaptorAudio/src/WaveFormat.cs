using System;

namespace RaptorAudio
{
	/// <summary>
	/// A PCM wave format (the fields of WAVEFORMATEX).
	/// </summary>
	public class WaveFormat
	{
		internal short wFormatTag = 1;
		internal short nChannels;
		internal int nSamplesPerSec;
		/// <summary>
		/// Bytes a second: rate * channels * bits / 8.
		/// </summary>
		public int nAvgBytesPerSec;
		internal short nBlockAlign;
		internal short wBitsPerSample;

		public WaveFormat(int fiRate, int fiBits, int fiChannels)
		{
			nChannels = (short)fiChannels;
			nSamplesPerSec = fiRate;
			wBitsPerSample = (short)fiBits;
			nBlockAlign = (short)(fiChannels * fiBits / 8);
			nAvgBytesPerSec = fiRate * nBlockAlign;
		}
	}
}
