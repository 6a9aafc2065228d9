// Stand-in for the CD audio playback device (winmm MCI cdaudio and the sound card), which doesn't exist here.
using System;
using System.Diagnostics;

namespace CdAudio
{
	/// <summary>
	/// Plays a drive's sectors from one address to another at 75 sectors a second, silently.
	/// </summary>
	public class CdAudioDevice
	{
		private static int miVolume = 65535;

		private Stopwatch moClock = new Stopwatch();
		private int miFrom = 0;
		private int miTo = 0;

		/// <summary>
		/// The output volume, 0..65535, kept for the process.
		/// </summary>
		public static int Volume
		{
			get { return miVolume; }
			set { miVolume = value; }
		}

		/// <summary>
		/// Starts playing from sector fiFrom up to (not including) fiTo.
		/// </summary>
		public void Play(int fiFrom, int fiTo)
		{
			miFrom = fiFrom;
			miTo = fiTo;
			moClock.Restart();
		}

		public void Pause()
		{
			moClock.Stop();
		}

		public void Resume()
		{
			moClock.Start();
		}

		public void Stop()
		{
			moClock.Reset();
			miTo = miFrom;
		}

		/// <summary>
		/// The address reached; fiTo once the end is played.
		/// </summary>
		public int Position
		{
			get { return (int)Math.Min(miTo, miFrom + moClock.ElapsedMilliseconds * 75 / 1000); }
		}
	}
}
