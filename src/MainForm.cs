/*
 * Lists the machine's serial ports in a grid and, on request, in a tray popup. A BackgroundWorker
 * takes the names from SerialPort.GetPortNames and matches them against WMI instances of
 * Win32_PnPEntity, then Win32_SerialPort, then Win32_POTSModem, dropping each name once matched;
 * names still left are listed as unknown devices. For each match, CheckSerialPort tests whether
 * the port can be opened and inserts a PortInfo row into the shared BindingSource in sorted
 * position, with every change marshalled to the UI thread. A left click on the tray icon while the
 * form is minimized opens a NotifyForm near the cursor, filled with the rows when the scan
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Management;
using System.Drawing;
using System.ComponentModel;
using System.IO.Ports;
using System.IO;

namespace SerialPortInfo
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Row object bound to the grid through the BindingSource; the grid builds its columns from
		/// the public read-only properties.
		/// </summary>
		private class PortInfo
		{
			private string number;
			private bool opened;
			private string name;
			private string manufacture;
			private string caption;
			private string deviceID;

			public PortInfo()
			{
				number = "";
				opened = false;
				name = "";
				manufacture = "";
				caption = "";
				deviceID = "";
			}
			public PortInfo(string _number, bool _opened, string _name, string _manufacture, string _caption, string _deviceID)
			{
				number = _number;
				opened = _opened;
				name = _name;
				manufacture = _manufacture;
				caption = _caption;
				deviceID = _deviceID;
			}

			public string Number { get { return number; } }
			public string Status { get { return opened ? "Opened" : "Closed"; } }
			public string Name { get { return name; } }
			public string Manufacture { get { return manufacture; } }
			public string Caption { get { return caption; } }
			public string DeviceID { get { return deviceID; } }

			/// <summary>
			/// Equality compares Name, Status and Number only; Manufacture, Caption and DeviceID
			/// are ignored.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (obj is PortInfo)
				{
					PortInfo info = (PortInfo)obj;
					if (Name == info.Name && Status == info.Status && Number == info.Number)
					{
						return true;
					}
				}
				return false;
			}
			/// <summary>
			/// Hash is the XOR of the lengths of deviceID and number, or 0 when deviceID is null.
			/// </summary>
			public override int GetHashCode()
			{
				if (deviceID == null)
				{
					return 0;
				}
				return deviceID.Length ^ number.Length;
			}
		}

		/// <summary>
		/// Selects which WMI property CheckSerialPort compares a port name with: Name for PNP,
		/// DeviceID for SerialPort, AttachedTo for Modem, and the port name itself for Unknown.
		/// </summary>
		private enum MObjType
		{
			PNP = 0,
			SerialPort,
			Modem,
			Unknown,
		}

		/// <summary>
		/// Last window state that was not Minimized, recorded by MainForm_Resize and restored by
		/// showMainForm.
		/// </summary>
		private FormWindowState windowStatePrev = FormWindowState.Normal;
		/// <summary>
		/// Created in MainForm_Load, filled from the worker thread through ClearBS, AddBS and
		/// InsertBS, and read by bwRefreshMenuCallBack to build the popup lines.
		/// </summary>
		private BindingSource bs;
		/// <summary>
		/// Popup created by the latest left click on the tray icon; null until the first one.
		/// </summary>
		private NotifyForm nf;

		private string[] Options;
		private TerminalManager termMan;

		public MainForm(string[] _options)
		{
			InitializeComponent();
			// The designer size becomes the minimum, so the window cannot be shrunk below the
			// initial layout.
			this.MinimumSize = this.Size;
			Options = _options;
			termMan = new TerminalManager(_options);
		}

		private delegate void bsClearDelegate();
		/// <summary>
		/// The worker thread calls this; when off the UI thread it calls itself again through
		/// Invoke, which waits, so the bound BindingSource is only changed on the UI thread. AddBS,
		/// InsertBS and StatusText follow the same pattern.
		/// </summary>
		private void ClearBS()
		{
			try
			{
				if (this.InvokeRequired)
				{
					Invoke(new bsClearDelegate(ClearBS));
				}
				else
				{
					bs.Clear();
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.ToString());
			}
		}
		private delegate void bsAddDelegate(Object obj);
		private void AddBS(Object obj)
		{
			try
			{
				if (this.InvokeRequired)
				{
					Invoke(new bsAddDelegate(AddBS), new Object[] { obj });
				}
				else
				{
					bs.Add(obj);
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.ToString());
			}
		}
		private delegate void bsInsDelegate(int n, Object obj);
		private void InsertBS(int n, Object obj)
		{
			try
			{
				if (this.InvokeRequired)
				{
					Invoke(new bsInsDelegate(InsertBS), new Object[] { n, obj });
				}
				else
				{
					bs.Insert(n, obj);
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.ToString());
			}
		}

		private delegate void statusTextDelegate(string str);
		private void StatusText(string str)
		{
			try
			{
				if (this.InvokeRequired)
				{
					Invoke(new statusTextDelegate(StatusText), new Object[] { str });
				}
				else
				{
					tsslStatus.Text = str;
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.ToString());
			}
		}

		/// <summary>
		/// Returns false when manObj does not describe port str; otherwise tests the port, adds a
		/// PortInfo row to bs and returns true. For PNP a match means the Name contains the port in
		/// parentheses, e.g. str "COM3" matches a Name ending in "(COM3)"; the other types need
		/// exact equality.
		/// </summary>
		private bool CheckSerialPort(string str, ManagementObject manObj, MObjType mObjType)
		{
			string targetName = "";

			switch (mObjType)
			{
				case MObjType.PNP:
					targetName = (string)manObj.GetPropertyValue("Name");
					break;
				case MObjType.SerialPort:
					targetName = (string)manObj.GetPropertyValue("DeviceID");
					break;
				case MObjType.Modem:
					targetName = (string)manObj.GetPropertyValue("AttachedTo");
					break;
				case MObjType.Unknown:
					targetName = str;
					break;
				default:
					return false;
			}

			// A WMI property that is absent or empty comes back null and counts as no match.
			if (targetName == null)
			{
				return false;
			}

			switch (mObjType)
			{
				case MObjType.PNP:
					if (!targetName.Contains("(" + str + ")"))
					{
						return false;
					}
					break;
				case MObjType.SerialPort:
				case MObjType.Modem:
				case MObjType.Unknown:
					if (targetName != str)
					{
						return false;
					}
					break;
				default:
					return false;
			}

			// A successful Open means the port is free and the row shows "Closed";
			// UnauthorizedAccessException or IOException is taken as the port being held elsewhere
			// and shows "Opened". Any other exception is shown and the port counts as closed.
			bool isOpened = false;
			SerialPort sp = new SerialPort(str);
			try
			{
				sp.Open();
			}
			catch (UnauthorizedAccessException)
			{
				isOpened = true;
			}
			catch (IOException)
			{
				isOpened = true;
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.ToString());
			}

			System.Threading.Thread.Sleep(50);

			try
			{
				sp.Dispose();
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.ToString());
			}

			// Manufacturer is read only for PNP objects; a ManagementException while reading
			// properties still yields a row holding just the number and status.
			PortInfo info = null;
			try
			{
				switch (mObjType)
				{
					case MObjType.PNP:
						info = new PortInfo(
							str,
							isOpened,
							(string)manObj.GetPropertyValue("Name"),
							(string)manObj.GetPropertyValue("Manufacturer"),
							(string)manObj.GetPropertyValue("Caption"),
							(string)manObj.GetPropertyValue("DeviceID")
							);
						break;
					case MObjType.SerialPort:
						info = new PortInfo(
							str,
							isOpened,
							(string)manObj.GetPropertyValue("Name"),
							"",
							(string)manObj.GetPropertyValue("Caption"),
							(string)manObj.GetPropertyValue("DeviceID")
							);
						break;
					case MObjType.Modem:
						info = new PortInfo(
							str,
							isOpened,
							(string)manObj.GetPropertyValue("Name"),
							"",
							(string)manObj.GetPropertyValue("Caption"), 
							(string)manObj.GetPropertyValue("DeviceID")
							);
						break;
					case MObjType.Unknown:
						info = new PortInfo(
							str,
							isOpened,
							"Unknow Device",
							"",
							"",
							""
							);
						break;
				}
			}
			catch (ManagementException)
			{
				info = new PortInfo(str, isOpened, "", "", "", "");
			}
			catch (Exception exc)
			{
				MessageBox.Show("Unknown Error: " + exc.ToString());
			}
			
			// Keeps the rows sorted: shorter names first, then CompareTo among equal lengths. E.g.
			// "COM10" against "COM3": 5 > 4 characters, so COM3 comes first; "COM3" against "COM4"
			// have equal length and COM3 sorts first, giving COM1..COM9 then COM10.
			int count = bs.Count;
			int m;
			for (m = 0; m < count; m++)
			{
				PortInfo ex_info = (PortInfo)bs[m];
				
				if (info.Number.Length < ex_info.Number.Length)
				{
					InsertBS(m, info);
					break;
				}
				else if ((info.Number.Length == ex_info.Number.Length) && (info.Number.CompareTo(ex_info.Number) < 0))
				{
					InsertBS(m, info);
					break;
				}
			}
			// The loop reaching count means no existing row sorts after the new one, which
			// includes an empty list, so the row is appended.
			if (m == count)
			{
				AddBS(info);
			}

			return true;
		}

		/// <summary>
		/// For each WMI object, tries every remaining port name; a matched name is removed and the
		/// inner foreach left at once, since changing a List during foreach throws on the next
		/// step. Each object is disposed after its check, and the scan stops when no names remain
		/// or cancellation is requested.
		/// </summary>
		private void scanObjects(ref List<string> portNames, ManagementObjectCollection mObjCol, MObjType mObjType)
		{
			if (mObjCol != null)
			{
				foreach (ManagementObject obj in mObjCol)
				{
					if (bwRefresh.CancellationPending)
					{
						obj.Dispose();
						break;
					}
					foreach (string portName in portNames)
					{
						if (CheckSerialPort(portName, obj, mObjType))
						{
							portNames.Remove(portName);
							break;
						}
					}
					obj.Dispose();
					if (portNames.Count == 0)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread. Each WMI class is queried only while unmatched names remain,
		/// so a port found through Win32_PnPEntity is not listed again from Win32_SerialPort or
		/// Win32_POTSModem.
		/// </summary>
		private void bwWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				List<string> portNames = new List<string>(SerialPort.GetPortNames());

				StatusText("Scanning...");
				// Removes the rows of the previous scan, including the placeholder row added in
				// MainForm_Load.
				ClearBS();

				if (portNames.Count != 0)
				{
					ManagementClass objPnP = new ManagementClass("Win32_PnPEntity");
					ManagementObjectCollection objPnPCol = objPnP.GetInstances();
					scanObjects(ref portNames, objPnPCol, MObjType.PNP);
					objPnPCol.Dispose();
					objPnP.Dispose();
				}

				if (portNames.Count != 0)
				{
					ManagementClass objSP = new ManagementClass("Win32_SerialPort");
					ManagementObjectCollection objSPCol = objSP.GetInstances();
					scanObjects(ref portNames, objSPCol, MObjType.SerialPort);
					objSPCol.Dispose();
					objSP.Dispose();
				}

				if (portNames.Count != 0)
				{
					ManagementClass objModem = new ManagementClass("Win32_POTSModem");
					ManagementObjectCollection objModemCol = objModem.GetInstances();
					scanObjects(ref portNames, objModemCol, MObjType.Modem);
					objModemCol.Dispose();
					objModem.Dispose();
				}

				// Names matched by no WMI object are still listed, as "Unknow Device" rows.
				if (portNames.Count != 0)
				{
					foreach(string portName in portNames)
					{
						CheckSerialPort(portName, null, MObjType.Unknown);
					}
				}

				StatusText("Complete");
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.ToString());
			}
		}

		private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			notifyIcon1.Visible = false;
		}

		/// <summary>
		/// Minimizing hides the window, which leaves the tray icon as the way back; any other state
		/// makes it visible and is remembered for showMainForm.
		/// </summary>
		private void MainForm_Resize(object sender, EventArgs e)
		{
			if (this.WindowState == FormWindowState.Minimized)
			{
				this.Visible = false;
			}
			else
			{
				this.ShowInTaskbar = true;
				this.Visible = true;
				windowStatePrev = this.WindowState;
			}
		}

		/// <summary>
		/// Option "-m" starts minimized, and MainForm_Resize then hides the window.
		/// </summary>
		private void MainForm_Load(object sender, EventArgs e)
		{
			foreach (string str in Options)
			{
				if (str == "-m")
				{
					WindowState = FormWindowState.Minimized;
				}
			}

			bs = new BindingSource();

			// The placeholder gives the BindingSource an item type, so binding the grid creates
			// the PortInfo columns that are then set to auto size.
			bs.Add(new PortInfo());
			dataGridView1.DataSource = bs;
			foreach (DataGridViewTextBoxColumn column in dataGridView1.Columns)
			{
				column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			}

			bwRefresh.RunWorkerAsync();
		}

		/// <summary>
		/// Clicks during a running scan are ignored, because RunWorkerAsync throws while the worker
		/// is busy.
		/// </summary>
		private void btnReload_Click(object sender, EventArgs e)
		{
			if ((bwRefresh != null) && (!bwRefresh.IsBusy))
			{
				 bwRefresh.RunWorkerAsync();
			}
		}

		/// <summary>
		/// The designer also subscribes this handler, so the first scan ends here while nf is still
		/// null and only removes that subscription. Later it runs only after a tray click
		/// re-subscribes it, so scans started by Reload do not touch the popup. Each line is the
		/// number padded to 6 characters, the status in brackets and the name, e.g. "COM3
		/// [Closed] " plus the name. On an error it returns before unsubscribing.
		/// </summary>
		private void bwRefreshMenuCallBack(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				return;
			}

			bwRefresh.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(bwRefreshMenuCallBack);

			string[] deviceNames = new string[bs.Count];
			int n = 0;
			foreach (PortInfo info in bs)
			{
				deviceNames[n++] = (info.Number.PadRight(6) + " [" + info.Status + "] " + info.Name);
			}
			if (nf == null)
			{
				return;
			}
			try
			{
				nf.SuspendLayout();
				nf.AddDeviceNames(deviceNames);
				nf.ResumeLayout();
				// Adding links changes the auto-sized popup's size, so its position is checked
				// again against the screen edges.
				RelocateNotifyForm();
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.ToString());
			}
		}

		/// <summary>
		/// Cursor position at the tray click, used as the popup's anchor corner.
		/// </summary>
		private System.Drawing.Point notifyFormMouseEventPoint;

		/// <summary>
		/// Cancellation is only noticed by scanObjects, between WMI objects.
		/// </summary>
		private void ExitClick(object sender, EventArgs e)
		{
			bwRefresh.CancelAsync();
			Application.Exit();
		}

		/// <summary>
		/// Puts the popup's top-left corner at the cursor, then flips it above or left of the
		/// cursor if it would pass the primary screen's working area. E.g. cursor Y 1000, height
		/// 120, working bottom 1040: 1120 &gt; 1040, so Y becomes 880.
		/// </summary>
		private void RelocateNotifyForm()
		{
			try
			{
				nf.SuspendLayout();

				nf.Location = notifyFormMouseEventPoint;
				if (Screen.PrimaryScreen.WorkingArea.Bottom < (notifyFormMouseEventPoint.Y + nf.Height))
				{
					Point loc = nf.Location;
					loc.Y -= nf.Height;
					nf.Location = loc;
				}
				if (Screen.PrimaryScreen.WorkingArea.Right < (notifyFormMouseEventPoint.X + nf.Width))
				{
					Point loc = nf.Location;
					loc.X -= nf.Width;
					nf.Location = loc;
				}

				nf.ResumeLayout();
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.ToString());
			}
		}

		/// <summary>
		/// Show is needed because MainForm_Resize set Visible to false when minimizing.
		/// </summary>
		private void showMainForm()
		{
			this.Show();
			this.WindowState = windowStatePrev;
			this.Activate();
		}

		private void ShowMainForm_Click(object sender, EventArgs e)
		{
			showMainForm();
		}

		/// <summary>
		/// Acts only while minimized, and only on a left click.
		/// </summary>
		private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
		{
			if (WindowState != FormWindowState.Minimized)
			{
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				if (bwRefresh != null)
				{
					// A running scan reports to the popup when it completes
					bwRefresh.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(bwRefreshMenuCallBack);
					// Removing before adding keeps the handler attached just once, however many
					// times the icon is clicked.
					bwRefresh.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwRefreshMenuCallBack);
					if (!bwRefresh.IsBusy)
					{
						bwRefresh.RunWorkerAsync();
					}
				}

				try
				{
					// A new popup is made on every click; it is shown invisible first so its size
					// exists before it is placed.
					nf = new NotifyForm(termMan);

					notifyFormMouseEventPoint = System.Windows.Forms.Control.MousePosition;

					nf.Visible = false;
					nf.Show();
					RelocateNotifyForm();
					nf.Activate();
					nf.Visible = true;
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.ToString());
				}
			}
		}

		/// <summary>
		/// Only asks the worker to stop; the form does not wait for it.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			bwRefresh.CancelAsync();
		}

		private void btnDevMan_Click(object sender, EventArgs e)
		{
			try
			{
				// Opens the Device Manager console from the system directory; any failure only
				// shows a message.
				System.Diagnostics.Process.Start(Environment.SystemDirectory + "\\devmgmt.msc");
			}
			catch
			{
				MessageBox.Show("Faild to open a Device Manager");
			}
		}
	}
}
