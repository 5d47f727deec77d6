/*
 * Shows the backup history in a read-only grid and lets the user open the report of the selected
 * backup or resume it. Selecting a row enables Resume only for an interrupted backup. Report
 * copies the row's values into the shared ObjectHolder fields and then raises LoadReportHistory.
 * Resume raises BackupResumeStart and then asks the business layer to resume the backup by its id.
 * The hosting window reacts through the three static events.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GMailBackup.Common;

namespace GMailBackup.Controlls
{
    /// <summary>
    /// Past backups of every profile: the report of one, or the resume of an interrupted one.
    /// </summary>
    public class History : UserControl
    {
        /// <summary>
        /// The events are static, so a handler attaches once to the class and is raised by
        /// whichever History instance the user acts on.
        /// </summary>
        public delegate void OnLoadReportHistory();
        public static event OnLoadReportHistory LoadReportHistory;
        public delegate void OnBackupResumeStart();
        public static event OnBackupResumeStart BackupResumeStart;
        public delegate void OnCancelHistoryReport();
        public static event OnCancelHistoryReport CancelHistoryReport;

        internal DataGridView gridHistory = new DataGridView { ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, Location = new Point(30, 60), Size = new Size(720, 300), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
        internal Button btnReport = new Button { Text = "Report", Location = new Point(30, 375) };
        internal Button btnResume = new Button { Text = "Resume", Location = new Point(120, 375), Enabled = false };
        internal Button btnCancel = new Button { Text = "Cancel", Location = new Point(210, 375) };

        public History()
        {
            Controls.Add(new Label { Text = "History", Font = new Font(Font.FontFamily, 14F, FontStyle.Bold), Location = new Point(30, 20), AutoSize = true });
            Controls.AddRange(new Control[] { gridHistory, btnReport, btnResume, btnCancel });
            // The bound table must have the LOGHISTORYID, STATUS, BACKUPLOCATION, MAILSAVEDCOUNT
            // and ERRORCOUNT columns that the handlers below read by name.
            gridHistory.DataSource = new BusinessAccessLayer().getHistory();
            gridHistory.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.gridHistory_DataBindingComplete);
            gridHistory.SelectionChanged += new EventHandler(this.gridHistory_SelectionChanged);
            btnReport.Click += new EventHandler(this.btnReport_Click);
            btnResume.Click += new EventHandler(this.btnResume_Click);
            btnCancel.Click += new EventHandler(this.btnCancel_Click);
        }

        private void gridHistory_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // The id stays in the bound row for Report and Resume to read, but it is not shown.
            gridHistory.Columns["LOGHISTORYID"].Visible = false;
        }

        /// <summary>
        /// Only an interrupted backup can be resumed.
        /// </summary>
        private void gridHistory_SelectionChanged(object sender, EventArgs e)
        {
            // The match is exact and case-sensitive; with no current row the button is disabled.
            btnResume.Enabled = selectedBackup() != null && selectedBackup()["STATUS"].ToString() == "Interrupted";
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (CancelHistoryReport != null)
                CancelHistoryReport();
        }

        private DataRow selectedBackup()
        {
            // The cast expects the grid to be bound to a DataTable, whose rows reach the grid as
            // DataRowView items.
            return gridHistory.CurrentRow == null ? null : ((DataRowView)gridHistory.CurrentRow.DataBoundItem).Row;
        }

        private void btnReport_Click(object sender, EventArgs e)
        {
            DataRow backup = selectedBackup();
            if (backup == null)
                return;
            // Report's constructor reads these ObjectHolder values, so they must all be set before
            // LoadReportHistory is raised.
            ObjectHolder.LOGHISTORYID = Convert.ToInt32(backup["LOGHISTORYID"]);
            // Any status other than Completed, such as Interrupted, makes the report show the
            // interrupt message in place of the location.
            ObjectHolder.ISINTERRUPTED = backup["STATUS"].ToString() != "Completed";
            // Demo-limit notes are never shown for past backups.
            ObjectHolder.ISDEMOLIMIT = false;
            ObjectHolder.BACKUPLOCATION = backup["BACKUPLOCATION"].ToString();
            ObjectHolder.MAILSAVEDCOUNT = Convert.ToInt32(backup["MAILSAVEDCOUNT"]);
            ObjectHolder.ERRORCOUNT = Convert.ToInt32(backup["ERRORCOUNT"]);
            if (LoadReportHistory != null)
                LoadReportHistory();
        }

        private void btnResume_Click(object sender, EventArgs e)
        {
            DataRow backup = selectedBackup();
            if (backup == null)
                return;
            // Subscribers run first, and only then is resumeBackup called with the selected row's
            // id.
            if (BackupResumeStart != null)
                BackupResumeStart();
            new BusinessAccessLayer().resumeBackup(Convert.ToInt32(backup["LOGHISTORYID"]));
        }
    }
}
