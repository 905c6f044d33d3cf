/*
 * Starts MainForm with the command-line options, allowing only one running instance through a
 * named mutex.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace SerialPortInfo
{
	static class Program
	{
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main(string[] options)
		{
			Mutex mt = new Mutex(false, "SerialPortInfo");

			// A zero timeout checks the mutex without waiting; if another instance holds it, this
			// one shows "Already running" and exits.
			if (!mt.WaitOne(0, false))
			{
				System.Windows.Forms.MessageBox.Show("Already running",
					"Error",
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Error
					);
				return;
			}

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm(options));
			mt.ReleaseMutex();
		}
	}
}
