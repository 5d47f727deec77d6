/*
 * Shows a welcome screen with a title, a product link and a help link, each followed by a
 * description label. The host fills in the first link and both descriptions through the three
 * properties. It handles clicks through two events, each raised with this control as sender and an
 * empty LinkEventArgs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrinoVex.Gadgets
{
    /// <summary>
    /// Arguments of the welcome screen's link events.
    /// </summary>
    public class LinkEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Welcome screen: a link that starts the product's main task and a link to the help.
    /// </summary>
    public class WelCome : UserControl
    {
        /// <summary>
        /// Both events share this delegate; they pass no data beyond which link was clicked.
        /// </summary>
        public delegate void SendEventHandler(object sender, LinkEventArgs e);
        public event SendEventHandler SendProductLinkEvent;
        public event SendEventHandler SendHelpLinkEvent;

        private Label lblTitle;
        private LinkLabel lnkFirst;
        private Label lblFirst;
        private LinkLabel lnkHelp;
        private Label lblSecond;

        public WelCome()
        {
            lblTitle = new Label { Text = "Welcome", Font = new Font(Font.FontFamily, 16F, FontStyle.Bold), Location = new Point(30, 25), AutoSize = true };
            // Starts with no text, so it shows nothing clickable until FirstLink is set.
            lnkFirst = new LinkLabel { Location = new Point(40, 80), AutoSize = true, Font = new Font(Font.FontFamily, 11F) };
            lblFirst = new Label { Location = new Point(60, 105), AutoSize = true };
            lnkHelp = new LinkLabel { Text = "Help", Location = new Point(40, 145), AutoSize = true, Font = new Font(Font.FontFamily, 11F) };
            lblSecond = new Label { Location = new Point(60, 170), AutoSize = true };
            lnkFirst.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkFirst_LinkClicked);
            lnkHelp.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkHelp_LinkClicked);
            Controls.AddRange(new Control[] { lblTitle, lnkFirst, lblFirst, lnkHelp, lblSecond });
        }

        private void lnkFirst_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // With no subscriber, a click does nothing.
            if (SendProductLinkEvent != null)
                SendProductLinkEvent(this, new LinkEventArgs());
        }

        private void lnkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (SendHelpLinkEvent != null)
                SendHelpLinkEvent(this, new LinkEventArgs());
        }

        /// <summary>
        /// Sets the product link's own text; the Help link keeps its fixed text and has no setter.
        /// </summary>
        public string FirstLink
        {
            get { return lnkFirst.Text; }
            set { lnkFirst.Text = value; }
        }

        /// <summary>
        /// FirstLinkText and SecondLinkText set the labels under the product link and the Help
        /// link.
        /// </summary>
        public string FirstLinkText
        {
            get { return lblFirst.Text; }
            set { lblFirst.Text = value; }
        }

        public string SecondLinkText
        {
            get { return lblSecond.Text; }
            set { lblSecond.Text = value; }
        }
    }
}
