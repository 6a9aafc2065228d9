using System;
using System.Windows.Forms;
using CdAudio;

namespace RaptorAudio.CDDA
{
	/// <summary>
	/// Told the seconds played in the track about once a second; at the track's end told its
	/// length, and a non-zero answer is the track to play next.
	/// </summary>
	public delegate int PlayEventHandler(int fiSeconds);

	/// <summary>
	/// Plays a disc's audio tracks on the drive's audio output.
	/// </summary>
	public class CDPlayer
	{
		private const int SECTORS_PER_SECOND = 75;

		private CDDrive moDrive;
		private CdAudioDevice moDevice = new CdAudioDevice();
		private Timer moTimer = new Timer();
		private PlayEventHandler moHandler;
		private int miStart;
		private int miEnd;
		private bool mboolPlaying = false;
		private bool mboolPaused = false;

		public CDPlayer(CDDrive foDrive)
		{
			moDrive = foDrive;
			moTimer.Interval = 1000;
			moTimer.Tick += new EventHandler(Tick);
		}

		/// <summary>
		/// Plays the one-based track from fiStart seconds in, calling foHandler as it goes.
		/// </summary>
		public void Play(int fiTrack, PlayEventHandler foHandler, int fiStart)
		{
			moHandler = foHandler;
			miStart = moDrive.TrackStart(fiTrack);
			miEnd = moDrive.TrackStart(fiTrack + 1);
			moDevice.Play(miStart + fiStart * SECTORS_PER_SECOND, miEnd);
			mboolPlaying = true;
			mboolPaused = false;
			moTimer.Stop();
			moTimer.Start();
		}

		/// <summary>
		/// Pauses; while paused, resumes.
		/// </summary>
		public void Pause()
		{
			if (mboolPaused)
			{
				moDevice.Resume();
				moTimer.Start();
				mboolPaused = false;
			}
			else if (mboolPlaying)
			{
				moDevice.Pause();
				moTimer.Stop();
				mboolPaused = true;
			}
		}

		public void Stop()
		{
			moTimer.Stop();
			moDevice.Stop();
			mboolPlaying = false;
			mboolPaused = false;
		}

		/// <summary>
		/// True while a track plays, also when paused.
		/// </summary>
		public bool IsPlaying()
		{
			return mboolPlaying;
		}

		public bool IsPaused()
		{
			return mboolPaused;
		}

		public int GetVolume()
		{
			return CdAudioDevice.Volume;
		}

		/// <summary>
		/// Sets the volume, 0..65535.
		/// </summary>
		public void SetVolume(int fiVolume)
		{
			CdAudioDevice.Volume = fiVolume;
		}

		private void Tick(object foSender, EventArgs foArgs)
		{
			int liPosition = moDevice.Position;
			int liNext = moHandler((liPosition - miStart) / SECTORS_PER_SECOND);
			if (liNext != 0)
				Play(liNext, moHandler, 0);
			else if (liPosition >= miEnd)
				Stop();
		}
	}
}
