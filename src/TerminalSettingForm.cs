/*
 * Modal dialog in which the user picks a baud rate and serial framing before a terminal is
 * launched. TerminalManager creates it for its terminal kind, optionally presets Baud, shows it,
 * reads Baud, DataLength, Stop, Parity and Flow, and then disposes it. Each getter turns the
 * checked radio button into a TerminalManager enum value and falls back to the first choice when
 * no other button is checked.
 */
using System;
using System.Windows.Forms;

namespace SerialPortInfo
{
    public partial class TerminalSettingForm : Form
    {
        public int Baud
        {
            get
            {
                // Empty, non-numeric or out-of-range text, e.g. 12a or 99999999999, gives 0
                // instead of an exception.
                int _baud = 0;

                try
                {
                    _baud = Convert.ToInt32(this.cmbBaud.Text);
                }
                catch (OverflowException)
                {
                    _baud = 0;
                }
                catch (FormatException)
                {
                    _baud = 0;
                }

                return _baud;
            }
            set
            {
                cmbBaud.Text = value.ToString();
            }
        }
        public TerminalManager.StopBit Stop
        {
            get
            {
                TerminalManager.StopBit stop = TerminalManager.StopBit._1;

                if (rbStop15.Checked)
                {
                    stop = TerminalManager.StopBit._1_5;
                }
                else if (rbStop2.Checked)
                {
                    stop = TerminalManager.StopBit._2;
                }

                return stop;
            }
        }
        public TerminalManager.Flow Flow
        {
            get
            {
                TerminalManager.Flow flow = TerminalManager.Flow.None;

                // The DSR/DTR button maps to the member named DSRSTR.
                if (this.rbFlowDSRDTR.Checked)
                {
                    flow = TerminalManager.Flow.DSRSTR;
                }
                else if (this.rbFlowRTSCTS.Checked)
                {
                    flow = TerminalManager.Flow.RTSCTS;
                }
                else if (this.rbFlowX.Checked)
                {
                    flow = TerminalManager.Flow.XONXOFF;
                }

                return flow;
            }
        }
        public TerminalManager.Parity Parity
        {
            get
            {
                TerminalManager.Parity parity = TerminalManager.Parity.None;

                if (rbParityEven.Checked)
                {
                    parity = TerminalManager.Parity.Even;
                }
                else if (rbParityOdd.Checked)
                {
                    parity = TerminalManager.Parity.Odd;
                }
                return parity;
            }
        }
        public TerminalManager.DataLength DataLength
        {
            get
            {
                TerminalManager.DataLength datalen = TerminalManager.DataLength._8;
                if (rbDL7.Checked)
                {
                    datalen = TerminalManager.DataLength._7;
                }
                return datalen;
            }
        }

        public TerminalSettingForm(TerminalManager.Terminal _terminal)
        {
            InitializeComponent();
            // The TeraTerm template uses only %COMN% and %BAUD%, so framing choices would have no
            // effect; they are disabled while the baud box stays active.
            if (_terminal == TerminalManager.Terminal.TeraTerm)
            {
                this.gbDataLength.Enabled = false;
                this.gbFlow.Enabled = false;
                this.gbParity.Enabled = false;
                this.gbStopBit.Enabled = false;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {

        }

        private void TerminalSettingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // DialogResult is OK only when the OK button closed the form, so Cancel, Esc and the
            // close box skip this check.
            if (this.DialogResult == DialogResult.OK)
            {
                // Only empty text is rejected; other text that is not a number passes, and Baud
                // then reads as 0.
                if (cmbBaud.Text == "")
                {
                    MessageBox.Show("Please input a baud");
                    // Cancelling the close keeps the dialog open, so ShowDialog does not return
                    // yet.
                    e.Cancel = true;
                }
            }

        }
    }
}
