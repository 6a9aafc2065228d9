// Stand-in for the outside Win32Process library, whose named mutex and window calls don't work
// across processes here: the first instance holds a loopback port named after the program, and a
// later instance asks it through that port to bring its window forward.
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Win32Process
{
	/// <summary>
	/// Tells whether this is the only running instance of a program.
	/// </summary>
	public class SingleProgramInstance : IDisposable
	{
		private TcpListener moListener = null;
		private int miPort;

		public SingleProgramInstance(String fsName)
		{
			miPort = 20000 + (int)((uint)StableHash(fsName) % 20000);
			try
			{
				moListener = new TcpListener(IPAddress.Loopback, miPort);
				moListener.Start();
				moListener.BeginAcceptTcpClient(new AsyncCallback(Accepted), null);
			}
			catch (SocketException)
			{
				moListener = null;
			}
		}

		public bool IsSingleInstance
		{
			get { return moListener != null; }
		}

		/// <summary>
		/// Asks the first instance to bring its window forward.
		/// </summary>
		public void RaiseOtherProcess()
		{
			using (TcpClient loClient = new TcpClient())
				loClient.Connect(IPAddress.Loopback, miPort);
		}

		private void Accepted(IAsyncResult foResult)
		{
			try
			{
				moListener.EndAcceptTcpClient(foResult).Close();
				moListener.BeginAcceptTcpClient(new AsyncCallback(Accepted), null);
			}
			catch (Exception)
			{
				return;
			}
			if (Application.OpenForms.Count > 0)
			{
				Form loForm = Application.OpenForms[0];
				loForm.BeginInvoke(new MethodInvoker(delegate
				{
					if (loForm.WindowState == FormWindowState.Minimized)
						loForm.WindowState = FormWindowState.Normal;
					loForm.Activate();
				}));
			}
		}

		private static int StableHash(String fsName)
		{
			int liHash = 17;
			foreach (char lc in fsName)
				liHash = liHash * 31 + lc;
			return liHash;
		}

		public void Dispose()
		{
			if (moListener != null)
				moListener.Stop();
			moListener = null;
		}
	}
}
