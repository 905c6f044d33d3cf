/*
 * Launches an external terminal program on a given serial port, with command-line arguments
 * choosing the program and a default baud rate. The constructor scans the argument array once and
 * fixes the terminal kind, the executable path and an argument template holding %...%
 * placeholders. For every kind except Acknowrich, OpenTerminal asks the user for baud rate and
 * framing in a TerminalSettingForm. It then substitutes the port name and those settings into the
 * template and starts the process. The terminal field is the shared state: NotSet makes
 * OpenTerminal return false at once, and a failed launch sets it back to NotSet.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

namespace SerialPortInfo
{
    public class TerminalManager
    {
        private Terminal terminal = Terminal.NotSet;
        string path = "";
        /// <summary>
        /// Argument template holding the placeholders below; one -T option sets it together with
        /// path and terminal.
        /// </summary>
        string option = "";

        /// <summary>
        /// Stays zero until a -B option with a valid integer is parsed, and zero means no default
        /// baud for the dialog.
        /// </summary>
        private int baudDefault;

        /// <summary>
        /// OpenTerminal replaces these placeholders in the template; a custom -T template may use
        /// any of them, while the built-in templates use only some.
        /// </summary>
        private const string OptLongComName = "%LCOM%";
        private const string OptComName = "%COM%";
        private const string OptComNumber = "%COMN%";
        private const string OptBaud = "%BAUD%";
        private const string OptParity = "%PRTY%";
        private const string OptStop = "%STOP%";
        private const string OptDataLen = "%DLEN%";
        private const string OptFlow = "%FLOW%";

        public enum Terminal
        {
            Putty,
            TeraTerm,
            Acknowrich,
            Other,
            NotSet
        };

        /// <summary>
        /// Turned into the single-letter codes N, X, R and D for the %FLOW% placeholder.
        /// </summary>
        public enum Flow
        {
            None,
            XONXOFF,
            RTSCTS,
            DSRSTR
        };

        public enum Parity
        {
            None,
            Odd,
            Even
        };

        public enum StopBit
        {
            _1,
            _1_5,
            _2
        };

        public enum DataLength
        {
            _8,
            _7
        };

        // コンストラクタ
        public TerminalManager(string[] str)
        {

            // A later -T option naming an existing file, or a later -B option, overrides an
            // earlier one.
            for (int i = 0; i < str.Count(); i++)
            {
                // Options are compared after ToUpper, so -tp and -TP select the same terminal.
                if (str[i].ToUpper().StartsWith("-T"))
                {//TerminalName

                    switch (str[i].ToUpper())
                    {
                        case "-TA":
                            // The path must follow the option. The path, terminal and template are
                            // set only if that file exists.
                            if (str.Count() - i - 1 >= 1)
                            {
                                if (File.Exists(str[i + 1]))
                                {
                                    path = str[i + 1];
                                    terminal = Terminal.Acknowrich;
                                    option = "/ns /os%LCOM%";
                                }
                            }
                            break;

                        case "-TT":
                            if (str.Count() - i - 1 >= 1)
                            {
                                if (File.Exists(str[i + 1]))
                                {
                                    path = str[i + 1];
                                    terminal = Terminal.TeraTerm;
                                    option = "/C=%COMN% /BAUD=%BAUD%";
                                }
                            }
                            break;

                        case "-TP":
                            if (str.Count() - i - 1 >= 1)
                            {
                                if (File.Exists(str[i + 1]))
                                {
                                    path = str[i + 1];
                                    terminal = Terminal.Putty;
                                    option = "-serial %LCOM% -sercfg %BAUD%,%DLEN%,%PRTY%,%STOP%,%FLOW%";
                                }
                            }
                            break;
                        case "-T":
                            // -T needs two following arguments, the executable path and a
                            // free-form template, e.g. -T term.exe "--port %COM% --speed %BAUD%".
                            if (str.Count() - i - 1 >= 2)
                            {
                                if (File.Exists(str[i + 1]))
                                {
                                    path = str[i + 1];
                                    terminal = Terminal.Other;
                                    option = str[i + 2];
                                }
                            }
                            break;
                        // Any other option starting with -T, e.g. -TX, leaves no terminal selected
                        // even if an earlier option chose one; path and option keep their earlier
                        // values.
                        default:
                            terminal = Terminal.NotSet;
                            break;

                    }
                }
                else if (str[i].ToUpper().StartsWith("-B"))
                {//Baudrate Default
                    if (str.Count() - i - 1 >= 1)
                    {
                        try
                        {
                            // A non-numeric or out-of-range value such as 12a leaves baudDefault
                            // at its previous value; any other exception propagates.
                            baudDefault = Convert.ToInt32(str[i + 1]);
                        }
                        catch (Exception e)
                        {
                            if (e is FormatException || e is OverflowException)
                            {
                                //none
                            }
                            else
                            {
                                throw e;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when no terminal is set, the dialog is cancelled or the terminal cannot be
        /// started. ComName must start with a three-letter prefix such as COM, because %COMN%
        /// drops its first three characters.
        /// </summary>
        public bool OpenTerminal(String ComName)
        {

            if (terminal == Terminal.NotSet)
            {
                return false;
            }

            // Acknowrich uses these values unchanged, because its template contains only %LCOM%.
            int baud = this.baudDefault;
            DataLength DataLen = DataLength._8;
            StopBit stop = StopBit._1;
            Parity parity = Parity.None;
            Flow flow = Flow.None;

            if (terminal != Terminal.Acknowrich)
            {//if terminal is not Acknowrich, show terminal setting form.

                DialogResult res;
                TerminalSettingForm form = new TerminalSettingForm(this.terminal);

                //set defalut value to form
                if (baudDefault != 0) { form.Baud = baudDefault; }

                res = form.ShowDialog();

                // The values are read before the form is disposed; on Cancel the return below
                // discards them.
                baud = form.Baud;
                DataLen = form.DataLength;
                stop = form.Stop;
                parity = form.Parity;
                flow = form.Flow;

                form.Dispose();

                if (res == DialogResult.Cancel)
                {//cancel terminal setting and close terminal
                    return false;
                }
            }

            //Execute Terminal
            String op = option;

            // With ComName COM3, %LCOM% becomes \\.\COM3, %COM% becomes COM3 and %COMN% becomes 3.
            // %COM% is not a substring of %LCOM% or %COMN%, so the order of these three
            // replacements does not matter. A ComName shorter than three characters makes Remove
            // throw, and that exception is not caught here.
            op = op.Replace(OptLongComName, @"\\.\" + ComName);
            op = op.Replace(OptComName, ComName);
            op = op.Replace(OptComNumber, ComName.Remove(0, 3));
            op = op.Replace(OptBaud, baud.ToString());

            // For Putty with 115200 baud, 8 bits, no parity, 1 stop bit and no flow control, the
            // template becomes -serial \\.\COM3 -sercfg 115200,8,n,1,N.
            switch (DataLen)
            {
                case DataLength._8:
                    op = op.Replace(OptDataLen, "8");
                    break;
                case DataLength._7:
                    op = op.Replace(OptDataLen, "7");
                    break;
            }

            switch (stop)
            {
                case StopBit._1:
                    op = op.Replace(OptStop, "1");
                    break;
                case StopBit._1_5:
                    op = op.Replace(OptStop, "1.5");
                    break;
                case StopBit._2:
                    op = op.Replace(OptStop, "2");
                    break;
            }

            switch (parity)
            {
                case Parity.None:
                    op = op.Replace(OptParity, "n");
                    break;
                case Parity.Even:
                    op = op.Replace(OptParity, "e");
                    break;
                case Parity.Odd:
                    op = op.Replace(OptParity, "o");
                    break;
            }

            switch (flow)
            {
                case Flow.None:
                    op = op.Replace(OptFlow, "N");
                    break;
                case Flow.XONXOFF:
                    op = op.Replace(OptFlow, "X");
                    break;
                case Flow.RTSCTS:
                    op = op.Replace(OptFlow, "R");
                    break;
                case Flow.DSRSTR:
                    op = op.Replace(OptFlow, "D");
                    break;
            }


            try
            {
                // path was checked with File.Exists when the constructor parsed the arguments; op
                // is passed as the whole argument string.
                System.Diagnostics.Process.Start(path, op);
            }
            catch (Exception e)
            {
                if (e is InvalidOperationException ||
                    e is FileNotFoundException ||
                    e is System.ComponentModel.Win32Exception ||
                    e is ObjectDisposedException)
                {
                    // A failed launch returns false and sets the terminal to NotSet, so later
                    // calls on this instance return false too.
                    this.terminal = Terminal.NotSet;
                    return false;
                }
                else
                {
                    throw e;
                }
            }

            // True means only that the process was started, not that the terminal opened the port.
            return true;
        }
    }
}
