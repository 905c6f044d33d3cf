/*
 * Popup listing the scanned ports as links. It shows "Scanning..." until AddDeviceNames replaces
 * that with a count and adds one LinkLabel per line. A click passes the text before the first
 * space to TerminalManager.OpenTerminal; losing focus closes the popup, except while a click is
 * being handled, and so does a click that opened no terminal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SerialPortInfo
{
	public partial class NotifyForm : Form
	{
		public enum Terminal
		{
			Putty,
			TeraTerm,
			Acknowrich,
			Other,
			NotSet,
		}

		private Label label = new Label();
		private List<LinkLabel> linkLabels;
		/// <summary>
		/// True only while LinkLabelClicked runs, so Deactivate or Leave raised meanwhile do not
		/// close the form.
		/// </summary>
		private bool stayOpen;
		private TerminalManager termMan;

		public NotifyForm(TerminalManager _termMan)
		{
			InitializeComponent();
			this.AutoSize = true;
			label.Text = "Scanning...";
			label.Location = new System.Drawing.Point(4, 4);
			label.AutoSize = true;
			label.Padding = new Padding(2, 2, 2, 2);
			Controls.Add(label);
			linkLabels = new List<LinkLabel>();
			termMan = _termMan;
		}

		private void NotifyForm_Deactivate(object sender, EventArgs e)
		{
			if (!stayOpen)
			{
				this.Close();
			}
		}
		private void NotifyForm_Leave(object sender, EventArgs e)
		{
			if (!stayOpen)
			{
				this.Close();
			}
		}

		/// <summary>
		/// Exceptions from OpenTerminal are shown and treated as no terminal opened, which closes
		/// the popup.
		/// </summary>
		private void LinkLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			bool opened = false;
			stayOpen = true;
			if (termMan != null)
			{
				try
				{
					opened = termMan.OpenTerminal(e.Link.Name);
				}
				catch (Exception exc)
				{
					MessageBox.Show("Unknown Error. Please contact with @elralio:\r\n" + exc.ToString());
				}
			}
			if (!opened)
			{
				this.Close();
			}
			stayOpen = false;
		}

		/// <summary>
		/// Links start below the label and are spaced by the label height. The count text gives "1
		/// device found", "3 devices found", and "0 device found" for an empty array. Each link's
		/// Name is the first space-separated token, e.g. "COM3   [Closed] ..." gives "COM3".
		/// </summary>
		public void AddDeviceNames(string[] str)
		{
			int y = label.Height + label.Padding.Vertical;
			label.Text = str.Length + " device" + (str.Length > 1 ? "s" : "") + " found";

			foreach (string s in str)
			{
				LinkLabel link = new LinkLabel();
				link.Text = s;
				link.Name = s;
				link.LinkBehavior = LinkBehavior.HoverUnderline;
				link.LinkColor = link.ForeColor;
				link.AutoSize = true;
				link.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabelClicked);
				link.Links[0].LinkData = "AppLink";
				link.Links[0].Name = s.Split(' ')[0];
				link.Location = new System.Drawing.Point(0, y);
				link.Padding = new Padding(2, 2, 2, 4);
				y += label.Height;
				linkLabels.Add(link);
				Controls.Add(linkLabels.Last<LinkLabel>());
			}
		}
	}
}
