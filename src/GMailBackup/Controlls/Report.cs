/*
 * Builds a read-only summary of one backup from the shared ObjectHolder values, which it reads
 * only once, in its constructor. Those values must therefore be set before the control is created,
 * and later changes do not update the labels. OK only raises OkButton for the host to act on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GMailBackup.Common;

namespace GMailBackup.Controlls
{
    /// <summary>
    /// The report of a backup: where it was saved (or that it was interrupted), mails and errors.
    /// </summary>
    public class Report : UserControl
    {
        public delegate void OnOkButton();
        public event OnOkButton OkButton;

        internal Label lblStatus = new Label { Location = new Point(30, 70), Size = new Size(720, 50) };
        internal Label lblCount = new Label { Location = new Point(30, 130), AutoSize = true };
        internal Label lblErrors = new Label { Location = new Point(30, 160), AutoSize = true };
        internal Button btnOk = new Button { Text = "OK", Location = new Point(30, 200), Width = 100 };

        public Report()
        {
            Controls.Add(new Label { Text = "Backup report", Font = new Font(Font.FontFamily, 14F, FontStyle.Bold), Location = new Point(30, 20), AutoSize = true });
            Controls.AddRange(new Control[] { lblStatus, lblCount, lblErrors, btnOk });
            // An interrupted backup shows only the interrupt message; a finished one shows the
            // completed text followed directly by the location, e.g. BACKUPCOMPLETED then D:\Mail.
            lblStatus.Text = ObjectHolder.ISINTERRUPTED ? Constants.INTERRUPT_BACKUP_MSG : Constants.BACKUPCOMPLETED + ObjectHolder.BACKUPLOCATION;
            if (ObjectHolder.ISDEMOLIMIT)
                lblStatus.Text += Environment.NewLine + Constants.MSGDEMOMAIL + Constants.DEMOMAILCOUNT + " mails.";
            lblCount.Text = "Mails saved: " + ObjectHolder.MAILSAVEDCOUNT;
            // Zero errors shows the ZEROERRORCOUNT text; 3 errors shows "Errors: 3".
            lblErrors.Text = ObjectHolder.ERRORCOUNT == 0 ? Constants.ZEROERRORCOUNT : "Errors: " + ObjectHolder.ERRORCOUNT;
            btnOk.Click += new EventHandler(this.btnOk_Click);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (OkButton != null)
                OkButton();
        }
    }
}
