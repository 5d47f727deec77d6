/*
 * Polls the shared ObjectHolder state every 300 ms on the UI thread instead of handling events
 * from the worker thread. Each poll refreshes the labels and progress bar, raises LoginFailedEvent
 * once when the sign-in fails, and raises CancelDownload when the run has ended so the host can
 * show the report. Cancel asks for confirmation and only requests a stop; the run ends on the
 * worker thread and the next poll notices it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GMailBackup.Common;
using GMailBackupLib;
using PrinoVex.UIFramework;

namespace GMailBackup.Controlls
{
    /// <summary>
    /// Shows the running backup: status, folder, mails saved and progress; Cancel stops it.
    /// </summary>
    public class BackupProgress : UserControl
    {
        public delegate void OnLoginFailed();
        public static event OnLoginFailed LoginFailedEvent;
        public delegate void OnCancelDownload();
        public event OnCancelDownload CancelDownload;

        internal Label lblStatus = new Label { Location = new Point(30, 70), AutoSize = true };
        internal Label lblFolder = new Label { Location = new Point(30, 100), AutoSize = true };
        internal Label lblCount = new Label { Location = new Point(30, 130), AutoSize = true };
        internal ProgressBar progressBar = new ProgressBar { Location = new Point(30, 165), Width = 500 };
        internal Button btnCancel = new Button { Text = "Cancel", Location = new Point(30, 205), Width = 100 };
        /// <summary>
        /// This Windows Forms timer ticks on the UI thread, so the labels can be set directly.
        /// </summary>
        private Timer m_timer = new Timer { Interval = 300 };
        /// <summary>
        /// ISLOGINFAILED stays true across ticks; this flag keeps LoginFailedEvent to one raise per
        /// screen.
        /// </summary>
        private bool m_isLoginFailedRaised;

        public BackupProgress()
        {
            Controls.Add(new Label { Text = "Backup in progress", Font = new Font(Font.FontFamily, 14F, FontStyle.Bold), Location = new Point(30, 20), AutoSize = true });
            Controls.AddRange(new Control[] { lblStatus, lblFolder, lblCount, progressBar, btnCancel });
            btnCancel.Click += new EventHandler(this.btnCancel_Click);
            m_timer.Tick += new EventHandler(this.m_timer_Tick);
            m_timer.Start();
            // The first refresh runs at once, so the labels are not blank for the first 300 ms.
            refreshProgress();
        }

        /// <summary>
        /// Shows the state of the run; when it has ended, hands on to the report.
        /// </summary>
        internal void refreshProgress()
        {
            // Once the screen is disposed, the timer is stopped and no control is touched.
            if (IsDisposed)
            {
                m_timer.Stop();
                return;
            }
            lblStatus.Text = ObjectHolder.STATUSMESSAGE;
            lblFolder.Text = "Folder: " + ObjectHolder.CURRENTFOLDER;
            lblCount.Text = "Mails saved: " + ObjectHolder.MAILSAVEDCOUNT;
            // ProgressBar.Value throws outside its 0–100 range, so a report of 105 shows as 100
            // and −1 as 0.
            progressBar.Value = Math.Max(0, Math.Min(100, ObjectHolder.PERCENT));
            if (ObjectHolder.ISLOGINFAILED && !m_isLoginFailedRaised)
            {
                m_isLoginFailedRaised = true;
                if (LoginFailedEvent != null)
                    LoginFailedEvent();
            }
            if (!ObjectHolder.ISBACKUPRUNNING)
            {
                // The timer is stopped first so the hand-on happens only once.
                m_timer.Stop();
                // Only the screen on show hands on, not one an earlier start left behind.
                if (Parent != null && CancelDownload != null)
                    CancelDownload();
            }
        }

        private void m_timer_Tick(object sender, EventArgs e)
        {
            refreshProgress();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (Util.ShowAlert("Fendevo", Common.ConfigurationManager.PRODUCTNAME + Common.ConfigurationManager.PRODUCTVERSION, Constants.MSGCANCELCONFIRMATION, Choice.YESNO, IconType.INFORMATION) == DialogResult.No)
                return;
            // The stop is requested here; the button is then disabled so it cannot be requested
            // twice while the worker winds down.
            BackupEmail.stopDownloading(true);
            ObjectHolder.STATUSMESSAGE = Constants.STOP_BACKUP_STATUS_MSG;
            btnCancel.Enabled = false;
        }
    }
}
