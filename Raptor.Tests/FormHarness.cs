/*
 * Sets up each test: it writes sine-wave WAV tracks into a fresh temp folder named by
 * RAPTOR_CDROM, deletes config.xml, and opens RaptorForm with a fresh output folder. It reaches
 * the form's private fields and methods by reflection. WithDialog polls for a modal form while the
 * call that opened it blocks, and Pump keeps messages flowing. Tests run one at a time because
 * RAPTOR_CDROM, config.xml and OutDir are shared.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Raptor.Tests
{
	/// <summary>
	/// Builds stand-in discs and the main window as the program does, and reaches its private
	/// members.
	/// </summary>
	public static class FormHarness
	{
		/// <summary>
		/// Covers instance members only, public or not; static members are not found through it.
		/// </summary>
		private static BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		public static String ProgramDir = Path.GetDirectoryName(new Uri(typeof(Main.RaptorForm).Assembly.CodeBase).LocalPath);
		public static String OutDir;

		/// <summary>
		/// A fresh stand-in CD folder with one drive holding a sine WAV per length given.
		/// </summary>
		public static String MakeDisc(char fcLetter, params int[] faiSeconds)
		{
			// Each call gets a new GUID-named root, so an earlier disc never shows through, and
			// RAPTOR_CDROM names only the last one.
			String lsRoot = Path.Combine(Path.GetTempPath(), "raptor-cd-" + Guid.NewGuid().ToString("N"));
			String lsDrive = Path.Combine(lsRoot, fcLetter.ToString());
			Directory.CreateDirectory(lsDrive);
			for (int i = 0; i < faiSeconds.Length; i++)
				WriteWave(Path.Combine(lsDrive, String.Format("track{0:00}.wav", i + 1)), faiSeconds[i], 220 * (i + 1));
			Environment.SetEnvironmentVariable("RAPTOR_CDROM", lsRoot);
			return lsRoot;
		}

		public static void WriteWave(String fsFile, int fiSeconds, int fiFrequency)
		{
			// Counts sample frames of 4 bytes each (two 16-bit channels), so 3 s gives 529200 data
			// bytes.
			int liSamples = 44100 * fiSeconds;
			using (BinaryWriter loWriter = new BinaryWriter(File.Create(fsFile)))
			{
				loWriter.Write("RIFF".ToCharArray());
				// The RIFF size is the 36 header bytes that follow it plus the data.
				loWriter.Write(36 + liSamples * 4);
				loWriter.Write("WAVEfmt ".ToCharArray());
				loWriter.Write(16);
				loWriter.Write((short)1);
				loWriter.Write((short)2);
				loWriter.Write(44100);
				loWriter.Write(44100 * 4);
				loWriter.Write((short)4);
				loWriter.Write((short)16);
				loWriter.Write("data".ToCharArray());
				loWriter.Write(liSamples * 4);
				for (int i = 0; i < liSamples; i++)
				{
					// An amplitude of 8000 stays well inside the 16-bit range, and both channels
					// get the same sample.
					short liValue = (short)(8000 * Math.Sin(2 * Math.PI * fiFrequency * i / 44100));
					loWriter.Write(liValue);
					loWriter.Write(liValue);
				}
			}
		}

		/// <summary>
		/// The main window with a fresh config, QueryCDDB off unless a FreeDB address is given,
		/// and a fresh output folder, shown so that Load opens the first drive.
		/// </summary>
		public static Main.RaptorForm NewForm(String fsWebAddr = null)
		{
			// Without config.xml the constructor starts from default options instead of those an
			// earlier form saved.
			File.Delete(Path.Combine(ProgramDir, "config.xml"));
			Main.RaptorForm loForm = new Main.RaptorForm();
			Hashtable loOptions = Get<Hashtable>(loForm, "moOptions");
			String lsOut = "Output-" + Guid.NewGuid().ToString("N");
			OutDir = Path.Combine(ProgramDir, lsOut);
			loOptions["OurDir"] = lsOut;
			loOptions["QueryCDDB"] = (fsWebAddr != null).ToString();
			loOptions["WebAddr"] = fsWebAddr;
			// Show raises Load, which opens the drive. The pump lets queued messages run before
			// the test looks at the form.
			loForm.Show();
			Pump(200);
			return loForm;
		}

		public static object Call(object foTarget, String fsMethod, params object[] foArgs)
		{
			// Matches by name and argument count only and takes the first such method; First
			// throws when none matches.
			MethodInfo loMethod = foTarget.GetType().GetMethods(ALL).First(m => m.Name == fsMethod && m.GetParameters().Length == foArgs.Length);
			return loMethod.Invoke(foTarget, foArgs);
		}

		public static T Get<T>(object foTarget, String fsField)
		{
			return (T)foTarget.GetType().GetField(fsField, ALL).GetValue(foTarget);
		}

		public static void Set(object foTarget, String fsField, object foValue)
		{
			foTarget.GetType().GetField(fsField, ALL).SetValue(foTarget, foValue);
		}

		public static String Status(object foForm)
		{
			return Get<StatusBar>(foForm, "moStatus").Text;
		}

		/// <summary>
		/// Runs foOpen, which shows a modal dialog, and hands that dialog to foAct once it is up.
		/// </summary>
		public static Form WithDialog(Action foOpen, Action<Form> foAct)
		{
			Form loDialog = null;
			Timer loTimer = new Timer();
			loTimer.Interval = 100;
			// The Windows Forms timer ticks on the UI thread, which keeps running inside foOpen's
			// modal loop. It stops before foAct, so the dialog is handled only once.
			loTimer.Tick += delegate
			{
				loDialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
				if (loDialog != null)
				{
					loTimer.Stop();
					foAct(loDialog);
				}
			};
			loTimer.Start();
			foOpen();
			// Reached only after the dialog closes. The result is null if no modal form was seen.
			loTimer.Dispose();
			return loDialog;
		}

		public static Control Find(Control foParent, Func<Control, bool> foMatch)
		{
			foreach (Control loChild in foParent.Controls)
			{
				// Searches depth-first: a child is tested before its own children and before later
				// siblings.
				Control loFound = foMatch(loChild) ? loChild : Find(loChild, foMatch);
				if (loFound != null)
					return loFound;
			}
			return null;
		}

		public static void Click(Control foParent, String fsText)
		{
			((Button)Find(foParent, c => c is Button && c.Text == fsText)).PerformClick();
		}

		public static void Pump(int fiMilliseconds)
		{
			DateTime loEnd = DateTime.Now.AddMilliseconds(fiMilliseconds);
			while (DateTime.Now < loEnd)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}
	}
}
