/*
 * Tests how TerminalManager and NotifyForm launch a terminal program. A shell script stands in for
 * that program and writes each argument it gets to a file beside it, which Args polls for.
 * OpenTerminal shows its settings dialog modally and blocks. Answer therefore queues steps on a
 * WinForms timer whose ticks run inside that modal loop, fill in the dialog and close it. The
 * option arrays pass the recorder's path as the program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SerialPortInfo;
using Xunit;

// The forms share one display, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SerialPortInfo.Tests
{
    public class TerminalTests
    {
        /// <summary>
        /// Writes a terminal that records the arguments it gets, one a line, in the file that
        /// Args reads.
        /// </summary>
        static string Recorder()
        {
            // A GUID name keeps each test's recorder and its record file apart.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sh");
            // $0 is the script's own path, so the record lands at path + ".args". printf repeats
            // '%s\n' for every argument, giving one line each.
            File.WriteAllText(path, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$0.args\"\n");
            // The wait makes sure the script is executable before any test launches it.
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        /// <summary>The recorded arguments, or null if the terminal has not run within 10 s.</summary>
        static string[] Args(string recorder)
        {
            string file = recorder + ".args";
            // Polls every 100 ms for at most 100 rounds, so it waits up to 10 s.
            for (int i = 0; i < 100 && !File.Exists(file); i++)
            {
                Thread.Sleep(100);
            }
            // The file appears as soon as the shell opens the redirect, before printf writes, so a
            // short pause lets the write finish.
            Thread.Sleep(100);
            // A null result fails the Equal checks against the expected arguments.
            return File.Exists(file) ? File.ReadAllLines(file) : null;
        }

        /// <summary>
        /// Runs one step on each tick of a timer on this thread, so that the steps act on the
        /// modal dialogs that the call under test opens.
        /// </summary>
        static void Answer(params Action<TerminalSettingForm>[] steps)
        {
            int n = 0;
            // A WinForms timer ticks on this thread's message loop, so it still fires while a
            // modal dialog blocks the call under test.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            // 300 ms between steps gives each dialog or message box time to open.
            timer.Interval = 300;
            timer.Tick += delegate
            {
                TerminalSettingForm form = Application.OpenForms.OfType<TerminalSettingForm>().First();
                // Posted, so that a step that opens a message box does not hold up the timer.
                form.BeginInvoke(steps[n++], form);
                // Disposing after the last step keeps later ticks from indexing past the steps.
                if (n == steps.Length)
                {
                    timer.Dispose();
                }
            };
            timer.Start();
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        static void Click(Form form, string name)
        {
            Find<Button>(form, name).PerformClick();
        }

        [Fact]
        public void PopupLinkLaunchesTerminalOnItsPort()
        {
            string recorder = Recorder();
            // The popup gets a manager whose options name the recorder as the program.
            NotifyForm nf = new NotifyForm(new TerminalManager(new[] { "-TA", recorder }));
            nf.Show();
            nf.AddDeviceNames(new[] { "COM3   [Closed] Device A", "COM4   [Opened] Device B" });

            Assert.Equal("2 devices found", nf.Controls.OfType<Label>().Single(l => !(l is LinkLabel)).Text);
            LinkLabel[] links = nf.Controls.OfType<LinkLabel>().ToArray();
            Assert.Equal(new[] { "COM3   [Closed] Device A", "COM4   [Opened] Device B" }, links.Select(l => l.Text));

            // OnLinkClicked is protected, so it is called by reflection to raise the click on the
            // second link, COM4.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(links[1], new object[] { new LinkLabelLinkClickedEventArgs(links[1].Links[0]) });

            // "/ns /os\\.\COM4": Mono splits it with shell rules, so each backslash escapes the next character.
            Assert.Equal(new[] { "/ns", @"/os\.COM4" }, Args(recorder));
            nf.Dispose();
        }

        [Theory]
        [InlineData(null, "rbDL8", "rbParityNone", "rbStop1", "rbFlowNone", "38400,8,n,1,N")]
        [InlineData("115200", "rbDL7", "rbParityEven", "rbStop2", "rbFlowRTSCTS", "115200,7,e,2,R")]
        [InlineData("9600", "rbDL8", "rbParityOdd", "rbStop15", "rbFlowX", "9600,8,o,1.5,X")]
        [InlineData("4800", "rbDL8", "rbParityNone", "rbStop1", "rbFlowDSRDTR", "4800,8,n,1,D")]
        public void PuttyDialogChoicesReachSercfg(string baud, string dataLength, string parity, string stop, string flow, string sercfg)
        {
            string recorder = Recorder();
            // "-B" "38400" sets the baud that the dialog shows by default, which is checked below.
            TerminalManager tm = new TerminalManager(new[] { "-TP", recorder, "-B", "38400" });
            string defaultBaud = null;
            Answer(form =>
            {
                defaultBaud = Find<ComboBox>(form, "cmbBaud").Text;
                // A null baud keeps the default, so the first case expects "38400,8,n,1,N".
                if (baud != null)
                {
                    Find<ComboBox>(form, "cmbBaud").Text = baud;
                }
                foreach (string name in new[] { dataLength, parity, stop, flow })
                {
                    Find<RadioButton>(form, name).Checked = true;
                }
                Click(form, "btnOK");
            });

            // OpenTerminal blocks in the dialog until the queued step clicks OK, then returns
            // true.
            Assert.True(tm.OpenTerminal("COM7"));
            Assert.Equal("38400", defaultBaud);
            // The backslash before the port is eaten by the same shell splitting as in the popup
            // test.
            Assert.Equal(new[] { "-serial", @"\.COM7", "-sercfg", sercfg }, Args(recorder));
        }

        [Fact]
        public void DialogCancelAndEmptyBaud()
        {
            string recorder = Recorder();
            TerminalManager tm = new TerminalManager(new[] { "-TP", recorder });

            Answer(form => Click(form, "btnCancel"));
            Assert.False(tm.OpenTerminal("COM1"));
            // The pause allows for a late launch before the missing record file proves nothing
            // ran.
            Thread.Sleep(500);
            Assert.False(File.Exists(recorder + ".args"));

            // OK with no baud shows a message and keeps the dialog open until a baud is given.
            bool messageShown = false;
            bool stayedOpen = false;
            // The three steps run 300 ms apart: OK with no baud opens a message, the next closes
            // it, and the last finds the dialog still open and gives a baud.
            Answer(
                form => Click(form, "btnOK"),
                form =>
                {
                    // The newest open form is taken as the message box, and it counts only if it
                    // is not the dialog itself.
                    Form message = Application.OpenForms.Cast<Form>().Last();
                    messageShown = !(message is TerminalSettingForm);
                    message.Close();
                },
                form =>
                {
                    stayedOpen = form.Visible;
                    Find<ComboBox>(form, "cmbBaud").Text = "9600";
                    Click(form, "btnOK");
                });
            Assert.True(tm.OpenTerminal("COM1"));
            Assert.True(messageShown);
            Assert.True(stayedOpen);
            // With only the baud given, the other fields keep the defaults 8, n, 1 and N.
            Assert.Equal(new[] { "-serial", @"\.COM1", "-sercfg", "9600,8,n,1,N" }, Args(recorder));
        }

        [Fact]
        public void TeraTermDialogHasOnlyBaud()
        {
            string recorder = Recorder();
            TerminalManager tm = new TerminalManager(new[] { "-TT", recorder, "-B", "19200" });
            bool[] enabled = null;
            Answer(form =>
            {
                enabled = new[] { "gbDataLength", "gbStopBit", "gbParity", "gbFlow" }
                    .Select(name => Find<GroupBox>(form, name).Enabled).ToArray();
                Click(form, "btnOK");
            });

            Assert.True(tm.OpenTerminal("COM12"));
            Assert.Equal(new[] { false, false, false, false }, enabled);
            // The port is passed as its number alone, 12 for COM12, along with the baud from "-B".
            Assert.Equal(new[] { "/C=12", "/BAUD=19200" }, Args(recorder));
        }

        [Fact]
        public void CustomTemplateGetsPortAndBaud()
        {
            string recorder = Recorder();
            // The template's %COM% and %BAUD% are replaced by the port and the baud, and the space
            // splits them into two arguments.
            TerminalManager tm = new TerminalManager(new[] { "-T", recorder, "%COM% %BAUD%", "-B", "57600" });
            Answer(form => Click(form, "btnOK"));

            Assert.True(tm.OpenTerminal("COM2"));
            Assert.Equal(new[] { "COM2", "57600" }, Args(recorder));
        }

        [Fact]
        public void NoTerminalOpensNothing()
        {
            // No Answer is queued here, so each call is expected to return false without waiting
            // on a dialog.
            Assert.False(new TerminalManager(new string[0]).OpenTerminal("COM1"));
            Assert.False(new TerminalManager(new[] { "-TP", "/nonexistent/putty" }).OpenTerminal("COM1"));
            Assert.False(new TerminalManager(new[] { "-TA", "/nonexistent/terminal" }).OpenTerminal("COM1"));
        }
    }
}
