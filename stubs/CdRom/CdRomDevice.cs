// Stand-in for the Windows CD-ROM device calls (kernel32 DeviceIoControl), which don't exist here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CdRom
{
	/// <summary>
	/// Serves CD drives from the folder named by RAPTOR_CDROM: each one-letter subfolder is a
	/// drive, its *.wav files (in name order) the audio tracks, any other file a data track.
	/// </summary>
	public static class CdRomDevice
	{
		public const int SECTOR_SIZE = 2352;
		private const int LEAD_IN = 150;

		private static HashSet<String> moEjected = new HashSet<String>();
		private static HashSet<String> moLocked = new HashSet<String>();

		private class Track
		{
			public String Path;
			public long Offset;
			public long Length;
			public int Start;
			public int Sectors;
			public bool Audio;
		}

		/// <summary>
		/// The letters of the drive folders, upper-cased, in order.
		/// </summary>
		public static char[] GetDriveLetters()
		{
			List<char> loLetters = new List<char>();
			String lsRoot = Environment.GetEnvironmentVariable("RAPTOR_CDROM");
			if (lsRoot != null && Directory.Exists(lsRoot))
				foreach (String lsDir in Directory.GetDirectories(lsRoot))
				{
					String lsName = Path.GetFileName(lsDir);
					if (lsName.Length == 1 && Char.IsLetter(lsName[0]))
						loLetters.Add(Char.ToUpperInvariant(lsName[0]));
				}
			loLetters.Sort();
			return loLetters.ToArray();
		}

		/// <summary>
		/// The device's product name.
		/// </summary>
		public static String GetDriveName(char fcDrive)
		{
			return GetDrivePath(fcDrive) == null ? null : "Virtual CD-ROM";
		}

		public static bool IsMediaPresent(char fcDrive)
		{
			return GetTracks(fcDrive) != null;
		}

		public static bool IsTrayOpen(char fcDrive)
		{
			return moEjected.Contains(GetDrivePath(fcDrive) ?? "");
		}

		/// <summary>
		/// Opens the tray, which takes the disc out; false when the drive is locked.
		/// </summary>
		public static bool Eject(char fcDrive)
		{
			String lsPath = GetDrivePath(fcDrive);
			if (lsPath == null || moLocked.Contains(lsPath))
				return false;
			moEjected.Add(lsPath);
			return true;
		}

		public static bool Load(char fcDrive)
		{
			String lsPath = GetDrivePath(fcDrive);
			if (lsPath == null)
				return false;
			moEjected.Remove(lsPath);
			return true;
		}

		/// <summary>
		/// Locks (true) or unlocks (false) the tray.
		/// </summary>
		public static bool SetLock(char fcDrive, bool fboolLock)
		{
			String lsPath = GetDrivePath(fcDrive);
			if (lsPath == null)
				return false;
			if (fboolLock)
				moLocked.Add(lsPath);
			else
				moLocked.Remove(lsPath);
			return true;
		}

		/// <summary>
		/// The TOC as IOCTL_CDROM_READ_TOC gives it: length (2 bytes), first and last track, then
		/// 8 bytes a track and for the lead-out (reserved, control, number, reserved, 0 M S F,
		/// addresses with the 150-frame lead-in); null without a disc.
		/// </summary>
		public static byte[] ReadToc(char fcDrive)
		{
			List<Track> loTracks = GetTracks(fcDrive);
			if (loTracks == null)
				return null;
			byte[] loToc = new byte[4 + 8 * (loTracks.Count + 1)];
			int liLength = loToc.Length - 2;
			loToc[0] = (byte)(liLength >> 8);
			loToc[1] = (byte)liLength;
			loToc[2] = 1;
			loToc[3] = (byte)loTracks.Count;
			for (int i = 0; i <= loTracks.Count; i++)
			{
				int liPos = 4 + 8 * i;
				int liFrames = LEAD_IN;
				if (i < loTracks.Count)
				{
					loToc[liPos + 1] = (byte)(loTracks[i].Audio ? 0x00 : 0x04);
					loToc[liPos + 2] = (byte)(i + 1);
					liFrames += loTracks[i].Start;
				}
				else
				{
					loToc[liPos + 2] = 0xAA;
					liFrames += loTracks[i - 1].Start + loTracks[i - 1].Sectors;
				}
				loToc[liPos + 5] = (byte)(liFrames / (60 * 75));
				loToc[liPos + 6] = (byte)(liFrames / 75 % 60);
				loToc[liPos + 7] = (byte)(liFrames % 75);
			}
			return loToc;
		}

		/// <summary>
		/// Reads fiCount raw 2352-byte sectors from address fiLba (no lead-in) into foBuffer;
		/// false without a disc or past the disc's end.
		/// </summary>
		public static bool ReadSectors(char fcDrive, int fiLba, int fiCount, byte[] foBuffer)
		{
			List<Track> loTracks = GetTracks(fcDrive);
			if (loTracks == null)
				return false;
			Array.Clear(foBuffer, 0, fiCount * SECTOR_SIZE);
			int liDone = 0;
			while (liDone < fiCount)
			{
				int liLba = fiLba + liDone;
				Track loTrack = loTracks.Find(t => liLba >= t.Start && liLba < t.Start + t.Sectors);
				if (loTrack == null)
					return false;
				int liCount = Math.Min(fiCount - liDone, loTrack.Start + loTrack.Sectors - liLba);
				long llSkip = (long)(liLba - loTrack.Start) * SECTOR_SIZE;
				int liBytes = (int)Math.Min((long)liCount * SECTOR_SIZE, loTrack.Length - llSkip);
				using (FileStream loFile = File.OpenRead(loTrack.Path))
				{
					loFile.Position = loTrack.Offset + llSkip;
					int liRead = 0, liPos = liDone * SECTOR_SIZE;
					while (liBytes > 0 && (liRead = loFile.Read(foBuffer, liPos, liBytes)) > 0)
					{
						liPos += liRead;
						liBytes -= liRead;
					}
				}
				liDone += liCount;
			}
			return true;
		}

		private static String GetDrivePath(char fcDrive)
		{
			String lsRoot = Environment.GetEnvironmentVariable("RAPTOR_CDROM");
			if (lsRoot == null || !Directory.Exists(lsRoot))
				return null;
			foreach (String lsDir in Directory.GetDirectories(lsRoot))
				if (Path.GetFileName(lsDir).ToUpperInvariant() == Char.ToUpperInvariant(fcDrive).ToString())
					return Path.GetFullPath(lsDir);
			return null;
		}

		/// <summary>
		/// The disc's tracks, or null when the drive holds none (no files, or the tray is open).
		/// </summary>
		private static List<Track> GetTracks(char fcDrive)
		{
			String lsPath = GetDrivePath(fcDrive);
			if (lsPath == null || moEjected.Contains(lsPath))
				return null;
			String[] lsFiles = Directory.GetFiles(lsPath);
			if (lsFiles.Length == 0)
				return null;
			Array.Sort(lsFiles, String.CompareOrdinal);
			List<Track> loTracks = new List<Track>();
			int liStart = 0;
			foreach (String lsFile in lsFiles)
			{
				Track loTrack = new Track();
				loTrack.Path = lsFile;
				loTrack.Start = liStart;
				loTrack.Length = new FileInfo(lsFile).Length;
				loTrack.Audio = lsFile.EndsWith(".wav", StringComparison.OrdinalIgnoreCase);
				if (loTrack.Audio)
					FindData(loTrack);
				loTrack.Sectors = (int)((loTrack.Length + SECTOR_SIZE - 1) / SECTOR_SIZE);
				if (!loTrack.Audio)
					loTrack.Sectors = Math.Max(1, loTrack.Sectors);
				liStart += loTrack.Sectors;
				loTracks.Add(loTrack);
			}
			return loTracks;
		}

		/// <summary>
		/// Finds the RIFF "data" chunk: its offset and length (cut at the file's end).
		/// </summary>
		private static void FindData(Track foTrack)
		{
			using (BinaryReader loReader = new BinaryReader(File.OpenRead(foTrack.Path)))
			{
				long llFileLength = foTrack.Length;
				foTrack.Length = 0;
				loReader.BaseStream.Position = 12;
				while (loReader.BaseStream.Position + 8 <= llFileLength)
				{
					String lsId = Encoding.ASCII.GetString(loReader.ReadBytes(4));
					long llSize = loReader.ReadUInt32();
					if (lsId == "data")
					{
						foTrack.Offset = loReader.BaseStream.Position;
						foTrack.Length = Math.Min(llSize, llFileLength - foTrack.Offset);
						return;
					}
					loReader.BaseStream.Position += llSize + (llSize & 1);
				}
			}
		}
	}
}
