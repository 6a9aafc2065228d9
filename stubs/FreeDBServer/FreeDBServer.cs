// Stand-in for the public FreeDB servers (CDDB over HTTP), which are gone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace FreeDB
{
	/// <summary>
	/// Answers "cddb query" and "cddb read" at /~cddb/cddb.cgi from xmcd files kept as
	/// DBDIR/category/discid.
	/// </summary>
	public class FreeDBServer
	{
		private const String END = "\r\n";
		private HttpListener moListener = new HttpListener();
		private String msDir;

		/// <summary>Serves DBDIR on http://localhost:PORT/.</summary>
		public FreeDBServer(int fiPort, String fsDir)
		{
			msDir = fsDir;
			moListener.Prefixes.Add("http://localhost:" + fiPort + "/");
		}

		/// <summary>Usage: FreeDBServer.exe PORT DBDIR</summary>
		public static void Main(String[] fasArgs)
		{
			new FreeDBServer(int.Parse(fasArgs[0]), fasArgs[1]).Start();
			Console.WriteLine("FreeDB stand-in on http://localhost:" + fasArgs[0] + "/ serving " + fasArgs[1]);
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>Starts listening on a background thread.</summary>
		public void Start()
		{
			moListener.Start();
			Thread loThread = new Thread(Serve);
			loThread.IsBackground = true;
			loThread.Start();
		}

		/// <summary>Stops listening.</summary>
		public void Stop()
		{
			moListener.Close();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext loContext;
				try
				{
					loContext = moListener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				byte[] loBytes = Encoding.UTF8.GetBytes(Answer(loContext.Request.QueryString["cmd"] ?? ""));
				loContext.Response.ContentType = "text/plain; charset=UTF-8";
				loContext.Response.ContentLength64 = loBytes.Length;
				loContext.Response.OutputStream.Write(loBytes, 0, loBytes.Length);
				loContext.Response.Close();
			}
		}

		private String Answer(String fsCommand)
		{
			String[] lasArgs = fsCommand.Split(' ');
			// Matches on the disc ID alone and ignores the track offsets and length. It answers
			// only 200, 210 or 202, never 211, unlike the public FreeDB servers, which also
			// returned inexact matches. The hello and proto parameters are not read.
			if (lasArgs.Length > 2 && lasArgs[1] == "query")
			{
				// Every category folder holding the disc ID is a match, in name order.
				List<String> loMatches = new List<String>();
				String[] lasDirs = Directory.GetDirectories(msDir);
				Array.Sort(lasDirs, StringComparer.Ordinal);
				foreach (String lsDir in lasDirs)
				{
					String lsFile = Path.Combine(lsDir, lasArgs[2]);
					if (File.Exists(lsFile))
						loMatches.Add(Path.GetFileName(lsDir) + " " + lasArgs[2] + " " + GetTitle(lsFile));
				}
				if (loMatches.Count == 0)
					return "202 No match found" + END;
				if (loMatches.Count == 1)
					return "200 " + loMatches[0] + END;
				return "210 Found exact matches, list follows (until terminating `.')" + END +
					String.Join(END, loMatches) + END + "." + END;
			}
			if (lasArgs.Length > 3 && lasArgs[1] == "read")
			{
				String lsFile = Path.Combine(msDir, lasArgs[2], lasArgs[3]);
				if (!File.Exists(lsFile))
					return "401 " + lasArgs[2] + " " + lasArgs[3] + " No such CD database entry." + END;
				return "210 " + lasArgs[2] + " " + lasArgs[3] + " CD database entry follows (until terminating `.')" + END +
					String.Join(END, File.ReadAllLines(lsFile)) + END + "." + END;
			}
			return "500 Unrecognized command." + END;
		}

		private String GetTitle(String fsFile)
		{
			String lsTitle = "";
			foreach (String lsLine in File.ReadAllLines(fsFile))
				if (lsLine.StartsWith("DTITLE="))
					lsTitle += lsLine.Substring(7);
			return lsTitle;
		}
	}
}
