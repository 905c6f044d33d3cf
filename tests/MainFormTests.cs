/*
 * Tests MainForm end to end against the WMI data file that the WMI_DATA variable names. Each test
 * writes instance data to that file and builds the form, then pumps the message loop until the
 * bwRefresh worker has finished. It then reads the grid and status strip, finding controls by
 * name. Private fields and handlers are reached through reflection. The constructor must set the
 * variable before any form scans, and Dispose removes the form and the file.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SerialPortInfo;
using Xunit;

namespace SerialPortInfo.Tests
{
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file, so until a test writes data, a scan finds the
        /// file but no WMI instances.
        /// </summary>
        string wmiData = Path.GetTempFileName();
        MainForm form;

        public MainFormTests()
        {
            // xUnit builds a new instance for every test, so each test points the variable at its
            // own file.
            Environment.SetEnvironmentVariable("WMI_DATA", wmiData);
        }

        public void Dispose()
        {
            // form stays null in a test that fails before Start runs.
            if (form != null)
            {
                form.Dispose();
            }
            File.Delete(wmiData);
        }

        /// <summary>The machine's ports in the program's order: by name length, then by name.</summary>
        static string[] Ports()
        {
            // A shorter name sorts first, so COM2 comes before COM10, and ordinal order breaks
            // ties, so COM1 comes before COM3.
            return SerialPort.GetPortNames().OrderBy(p => p.Length).ThenBy(p => p, StringComparer.Ordinal).ToArray();
        }

        T Find<T>(string name) where T : Control
        {
            // Single throws when the name matches no control or several, so a renamed control
            // fails the test at once.
            return (T)form.Controls.Find(name, true).Single();
        }

        ToolStripItem Status()
        {
            return Find<StatusStrip>("ssStatus").Items["tsslStatus"];
        }

        /// <summary>Starts a scan with start and pumps the message loop until it has ended.</summary>
        void Scan(Action start)
        {
            // The worker is fetched before start runs so that its IsBusy can be polled. If start
            // launches no scan, the loop is skipped.
            BackgroundWorker worker = (BackgroundWorker)Field("bwRefresh");
            start();
            Stopwatch watch = Stopwatch.StartNew();
            // DoEvents lets the worker's completion run on this thread, and the 20 s cap stops a
            // worker that never ends from hanging the test.
            while (worker.IsBusy && watch.Elapsed.TotalSeconds < 20)
            {
                Application.DoEvents();
            }
            // A final pass handles messages still queued when the loop ends.
            Application.DoEvents();
        }

        void Start(params string[] options)
        {
            form = new MainForm(options);
            // The designer's status text is "Complete": cleared, only the scan can set it again.
            Status().Text = "";
            // Show is handed over as the start action, so the wait covers the scan that follows
            // showing the form.
            Scan(form.Show);
        }

        object Field(string name)
        {
            return typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>Each grid row as "Number|Status|Name|Manufacture|Caption|DeviceID".</summary>
        string[] Rows()
        {
            // string.Join writes a null cell as empty, giving rows such as
            // "COM3|Closed|Serial|||COM3".
            return Find<DataGridView>("dataGridView1").Rows.Cast<DataGridViewRow>()
                .Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToArray();
        }

        string Closed(string port, string fields)
        {
            return port + "|Closed|" + fields;
        }

        [Fact]
        public void ScanShowsEveryPortWithItsWmiData()
        {
            string[] ports = Ports();
            // The test needs at least one port on the machine, or indexing throws.
            string port = ports[0];
            File.WriteAllText(wmiData,
                "[Win32_SerialPort]\nDeviceID=" + port + "\nName=Serial\nCaption=Serial\n" +
                "[Win32_PnPEntity]\nName=USB Serial Port (" + port + ")\nManufacturer=FTDI\n" +
                "Caption=USB Serial Port (" + port + ")\nDeviceID=FTDIBUS\\0001\n");
            Start();

            string[] rows = Rows();
            Assert.Equal("Complete", Status().Text);
            Assert.Equal(ports, rows.Select(r => r.Split('|')[0]));
            // When both classes name the port, the expected row carries the PnP entity's fields,
            // not the serial port's.
            Assert.Equal(Closed(port, "USB Serial Port (" + port + ")|FTDI|USB Serial Port (" + port + ")|FTDIBUS\\0001"), rows[0]);
            Assert.All(rows.Skip(1), r => Assert.Contains("|Unknow Device|", r));

            // The file is rewritten before Reload, so the changed row shows that a rescan reads
            // the data again.
            File.WriteAllText(wmiData, "[Win32_PnPEntity]\nName=Other (" + port + ")\nManufacturer=M\nCaption=C\nDeviceID=D\n");
            Scan(Find<Button>("btnReload").PerformClick);
            Assert.Equal(Closed(port, "Other (" + port + ")|M|C|D"), Rows()[0]);
        }

        [Fact]
        public void ScanMatchingRules()
        {
            string port = Ports()[0];
            // An empty file makes the first scan match nothing.
            File.WriteAllText(wmiData, "");
            Start();
            // Each call rewrites the data, rescans and returns only the first port's row.
            Func<string, string> scan = data =>
            {
                File.WriteAllText(wmiData, data);
                Scan(Find<Button>("btnReload").PerformClick);
                return Rows()[0];
            };

            // A PnP entity with no name is passed over, and the serial port that follows matches.
            Assert.Equal(Closed(port, "Serial|||" + port), scan(
                "[Win32_PnPEntity]\nName=\nManufacturer=M\nCaption=C\nDeviceID=D\n" +
                "[Win32_SerialPort]\nDeviceID=" + port + "\nName=Serial\nCaption=\n"));
            // A modem matches through AttachedTo, and its Manufacturer column stays empty.
            Assert.Equal(Closed(port, "Modem||Modem caption|MDM"), scan(
                "[Win32_POTSModem]\nAttachedTo=" + port + "\nName=Modem\nCaption=Modem caption\nDeviceID=MDM\n"));
            // The matched entity lacks Manufacturer: WMI throws, and every field is left empty.
            Assert.Equal(Closed(port, "|||"), scan("[Win32_PnPEntity]\nName=Dev (" + port + ")\nCaption=C\nDeviceID=D\n"));
            // A name with another port in parentheses does not match, so the row falls back to
            // "Unknow Device".
            Assert.Equal(Closed(port, "Unknow Device|||"), scan("[Win32_PnPEntity]\nName=Dev (COM99)\nManufacturer=M\nCaption=C\nDeviceID=D\n"));
        }

        [Fact]
        public void TrayMenuShowsTheWindowStartedMinimized()
        {
            Start("-m");
            // "-m" starts the form hidden.
            Assert.False(form.Visible);

            ((NotifyIcon)Field("notifyIcon1")).ContextMenuStrip.Items["ShowMainForm"].PerformClick();
            // Lets the menu click's window messages run before the checks.
            Application.DoEvents();

            DataGridView grid = Find<DataGridView>("dataGridView1");
            Assert.True(form.Visible);
            Assert.Equal(FormWindowState.Normal, form.WindowState);
            Assert.True(grid.IsHandleCreated && grid.Visible);
            Assert.Equal(Ports(), Rows().Select(r => r.Split('|')[0]));
        }

        [Fact]
        public void TrayClickWhileMinimizedShowsPopup()
        {
            string[] ports = Ports();
            Start("-m");

            // The private click handler is called with a null sender inside Scan, since the
            // assertions wait on the scan it starts.
            Scan(() => typeof(MainForm).GetMethod("notifyIcon1_MouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) }));

            NotifyForm popup = Application.OpenForms.OfType<NotifyForm>().Single();
            // One port gives "1 device found", and three give "3 devices found".
            Assert.Equal(ports.Length + (ports.Length > 1 ? " devices found" : " device found"),
                popup.Controls.OfType<Label>().Single(l => !(l is LinkLabel)).Text);
            Assert.Equal(ports, popup.Controls.OfType<LinkLabel>().Select(l => l.Text.Split(' ')[0]));
            // The popup is disposed here because the class's Dispose disposes only the main form.
            popup.Dispose();
        }
    }
}
