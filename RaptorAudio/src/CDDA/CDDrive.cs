using System;
using System.Text;
using System.Windows.Forms;
using CdRom;

namespace RaptorAudio.CDDA
{
	public delegate void CdDataReadEventHandler(object sender, DataReadEventArgs ea);

	public delegate void CdReadProgressEventHandler(object sender, ReadProgressEventArgs ea);

	/// <summary>
	/// A chunk of audio read from the disc: Data holds DataSize valid bytes.
	/// </summary>
	public class DataReadEventArgs : EventArgs
	{
		private byte[] moData;
		private uint miDataSize;

		public DataReadEventArgs(byte[] foData, uint fiDataSize)
		{
			moData = foData;
			miDataSize = fiDataSize;
		}

		public byte[] Data
		{
			get { return moData; }
		}

		public uint DataSize
		{
			get { return miDataSize; }
		}
	}

	/// <summary>
	/// Progress of a track read; a handler sets CancelRead to stop it.
	/// </summary>
	public class ReadProgressEventArgs : EventArgs
	{
		private ulong miBytes2Read;
		private ulong miBytesRead;
		private bool mboolCancelRead = false;

		public ReadProgressEventArgs(ulong fiBytes2Read, ulong fiBytesRead)
		{
			miBytes2Read = fiBytes2Read;
			miBytesRead = fiBytesRead;
		}

		public ulong Bytes2Read
		{
			get { return miBytes2Read; }
		}

		public ulong BytesRead
		{
			get { return miBytesRead; }
		}

		public bool CancelRead
		{
			get { return mboolCancelRead; }
			set { mboolCancelRead = value; }
		}
	}

	/// <summary>
	/// A CD drive: its TOC, the audio tracks' sectors, the tray, and events when a disc comes
	/// or goes (polled once a second on the UI thread).
	/// </summary>
	public class CDDrive
	{
		private const int SECTOR_SIZE = 2352;
		private const int SECTORS_PER_READ = 26;
		private const int LEAD_IN = 150;

		private char mcDrive = '\0';
		private byte[] moToc = null;
		private bool mboolMedia = false;
		private Timer moTimer = new Timer();

		/// <summary>
		/// Raised when a disc appears in the open drive.
		/// </summary>
		public event EventHandler CDInserted;

		/// <summary>
		/// Raised when the disc leaves the open drive.
		/// </summary>
		public event EventHandler CDRemoved;

		public CDDrive()
		{
			moTimer.Interval = 1000;
			moTimer.Tick += new EventHandler(CheckMedia);
		}

		public static char[] GetCDDriveLetters()
		{
			return CdRomDevice.GetDriveLetters();
		}

		public static String GetDriveName(char fcDrive)
		{
			return CdRomDevice.GetDriveName(fcDrive);
		}

		/// <summary>
		/// Opens the drive of that letter; false when it is no CD drive.
		/// </summary>
		public bool Open(char fcDrive)
		{
			if (Array.IndexOf(GetCDDriveLetters(), Char.ToUpperInvariant(fcDrive)) < 0)
				return false;
			mcDrive = Char.ToUpperInvariant(fcDrive);
			moToc = null;
			mboolMedia = CdRomDevice.IsMediaPresent(mcDrive);
			moTimer.Start();
			return true;
		}

		public bool IsOpened
		{
			get { return mcDrive != '\0'; }
		}

		/// <summary>
		/// Reads the TOC; false without a disc.
		/// </summary>
		public bool Refresh()
		{
			moToc = CdRomDevice.ReadToc(mcDrive);
			return moToc != null;
		}

		public int GetNumTracks()
		{
			return moToc[3] - moToc[2] + 1;
		}

		public int GetNumAudioTracks()
		{
			int liCount = 0;
			for (int i = 1; i <= GetNumTracks(); i++)
				if (IsAudioTrack(i))
					liCount++;
			return liCount;
		}

		/// <summary>
		/// True when the one-based track's control bits mark it as audio (no data bit 0x04).
		/// </summary>
		public bool IsAudioTrack(int fiTrack)
		{
			return (moToc[4 + 8 * (fiTrack - 1) + 1] & 0x04) == 0;
		}

		/// <summary>
		/// The track's size in bytes of 2352-byte sectors.
		/// </summary>
		public uint TrackSize(int fiTrack)
		{
			return (uint)((TrackStart(fiTrack + 1) - TrackStart(fiTrack)) * SECTOR_SIZE);
		}

		public bool IsEjected()
		{
			return CdRomDevice.IsTrayOpen(mcDrive);
		}

		public bool EjectCD()
		{
			return CdRomDevice.Eject(mcDrive);
		}

		public bool LoadCD()
		{
			return CdRomDevice.Load(mcDrive);
		}

		public bool LockCD()
		{
			return CdRomDevice.SetLock(mcDrive, true);
		}

		public bool UnLockCD()
		{
			return CdRomDevice.SetLock(mcDrive, false);
		}

		/// <summary>
		/// Reads the track in chunks, handing each to foDataRead and reporting to foProgress,
		/// until done or a handler sets CancelRead. Returns the bytes delivered, 0 when the drive
		/// fails to read.
		/// </summary>
		public uint ReadTrack(int fiTrack, CdDataReadEventHandler foDataRead, CdReadProgressEventHandler foProgress)
		{
			int liEnd = TrackStart(fiTrack + 1);
			ulong liBytes2Read = TrackSize(fiTrack);
			ulong liBytesRead = 0;
			byte[] loBuffer = new byte[SECTORS_PER_READ * SECTOR_SIZE];
			bool lboolCancel = false;
			for (int liSector = TrackStart(fiTrack); liSector < liEnd && !lboolCancel; liSector += SECTORS_PER_READ)
			{
				int liCount = Math.Min(SECTORS_PER_READ, liEnd - liSector);
				if (!CdRomDevice.ReadSectors(mcDrive, liSector, liCount, loBuffer))
					return 0;
				foDataRead(this, new DataReadEventArgs(loBuffer, (uint)(liCount * SECTOR_SIZE)));
				liBytesRead += (ulong)(liCount * SECTOR_SIZE);
				ReadProgressEventArgs loProgress = new ReadProgressEventArgs(liBytes2Read, liBytesRead);
				foProgress(this, loProgress);
				lboolCancel = loProgress.CancelRead;
			}
			return (uint)liBytesRead;
		}

		/// <summary>
		/// "cddb query discid ntracks offsets... seconds" for the disc in the drive; throws
		/// without a readable disc.
		/// </summary>
		public String GetCDDBQuery()
		{
			if (!Refresh())
				throw new InvalidOperationException("No readable disc in the drive");
			int liTracks = GetNumTracks();
			int liSum = 0;
			StringBuilder loOffsets = new StringBuilder();
			for (int i = 1; i <= liTracks; i++)
			{
				int liFrames = TrackStart(i) + LEAD_IN;
				for (int liSeconds = liFrames / 75; liSeconds > 0; liSeconds /= 10)
					liSum += liSeconds % 10;
				loOffsets.Append(" " + liFrames);
			}
			int liTotal = (TrackStart(liTracks + 1) + LEAD_IN) / 75;
			int liLength = liTotal - (TrackStart(1) + LEAD_IN) / 75;
			uint liDiscId = (uint)((liSum % 0xFF) << 24 | liLength << 8 | liTracks);
			return String.Format("cddb query {0:x8} {1}{2} {3}", liDiscId, liTracks, loOffsets, liTotal);
		}

		/// <summary>
		/// The one-based track's start address in sectors without the lead-in; the track after
		/// the last gives the lead-out.
		/// </summary>
		internal int TrackStart(int fiTrack)
		{
			int liPos = 4 + 8 * (fiTrack - 1);
			return (moToc[liPos + 5] * 60 + moToc[liPos + 6]) * 75 + moToc[liPos + 7] - LEAD_IN;
		}

		private void CheckMedia(object foSender, EventArgs foArgs)
		{
			bool lboolMedia = CdRomDevice.IsMediaPresent(mcDrive);
			if (lboolMedia == mboolMedia)
				return;
			mboolMedia = lboolMedia;
			EventHandler loHandler = lboolMedia ? CDInserted : CDRemoved;
			if (loHandler != null)
				loHandler(this, EventArgs.Empty);
		}
	}
}
