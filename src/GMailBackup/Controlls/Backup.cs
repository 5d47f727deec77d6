/*
 * Lays out the backup screen in code and binds the profile list to getProfiles. On Start it checks
 * the choices, raises BackupStart, and calls startBackup on a new BusinessAccessLayer, which
 * returns once the run's worker thread has started. The date pickers are enabled only for a date
 * range, but their values are always passed; startBackup replaces them for an incremental run.
 * Cancel only raises CancelReport for the hosting form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GMailBackup.Common;
using PrinoVex.UIFramework;

namespace GMailBackup.Controlls
{
    /// <summary>
    /// Picks the profile, the backup type and the format, and starts the backup.
    /// </summary>
    public class Backup : UserControl
    {
        /// <summary>
        /// The events are static, so a handler attached once hears the starts of every Backup
        /// instance.
        /// </summary>
        public delegate void OnBackupStart();
        public static event OnBackupStart BackupStart;
        public delegate void OnCancelReport();
        public static event OnCancelReport CancelReport;

        internal ComboBox cmbProfile = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(170, 70), Width = 300 };
        internal RadioButton rbFull = new RadioButton { Text = "Full", Checked = true, Location = new Point(170, 110), Width = 75 };
        internal RadioButton rbRange = new RadioButton { Text = "Date range", Location = new Point(250, 110), Width = 110 };
        internal RadioButton rbIncremental = new RadioButton { Text = "Incremental", Location = new Point(370, 110), Width = 110 };
        internal DateTimePicker dtpFrom = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(170, 145), Width = 120, Enabled = false };
        internal DateTimePicker dtpTo = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(350, 145), Width = 120, Enabled = false };
        internal RadioButton rbEML = new RadioButton { Text = "EML files", Checked = true, Width = 95, Location = new Point(0, 0) };
        internal RadioButton rbPST = new RadioButton { Text = "PST file", Width = 95, Location = new Point(100, 0) };
        internal Button btnStart = new Button { Text = "Start", Location = new Point(170, 230), Width = 100 };
        internal Button btnCancel = new Button { Text = "Cancel", Location = new Point(280, 230), Width = 100 };

        public Backup()
        {
            Controls.Add(new Label { Text = "Backup", Font = new Font(Font.FontFamily, 14F, FontStyle.Bold), Location = new Point(30, 20), AutoSize = true });
            string[] captions = { "Profile *", "Backup type", "From / To", "Format" };
            for (int i = 0; i < captions.Length; i++)
            {
                // Captions are 38 pixels apart, at 73, 111, 149 and 187, beside the control rows
                // at 70, 110, 145 and 185.
                Controls.Add(new Label { Text = captions[i], Location = new Point(30, 73 + 38 * i), AutoSize = true });
            }
            Controls.Add(new Label { Text = "to", Location = new Point(310, 148), AutoSize = true });
            Panel panelFormat = new Panel { Location = new Point(170, 185), Size = new Size(300, 30) };
            panelFormat.Controls.AddRange(new Control[] { rbEML, rbPST });
            Controls.AddRange(new Control[] { cmbProfile, rbFull, rbRange, rbIncremental, dtpFrom, dtpTo, panelFormat, btnStart, btnCancel });

            cmbProfile.DisplayMember = "PROFILENAME";
            cmbProfile.ValueMember = "PROFILEID";
            // Its own BindingContext lets the list bind and SelectedValue take effect before the
            // control is placed on a form.
            cmbProfile.BindingContext = new BindingContext();
            cmbProfile.DataSource = new BusinessAccessLayer().getProfiles();
            // 0 means no profile was chosen, and the first profile in name order stays selected.
            if (ObjectHolder.PROFILEID != 0)
                cmbProfile.SelectedValue = Convert.ToInt64(ObjectHolder.PROFILEID); // SQLite gives ids as 64-bit integers

            rbRange.CheckedChanged += new EventHandler(this.rbRange_CheckedChanged);
            btnStart.Click += new EventHandler(this.btnStart_Click);
            btnCancel.Click += new EventHandler(this.btnCancel_Click);
        }

        /// <summary>
        /// The dates are asked only for a date-range backup.
        /// </summary>
        private void rbRange_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the pickers leaves their values as they are.
            dtpFrom.Enabled = dtpTo.Enabled = rbRange.Checked;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (CancelReport != null)
                CancelReport();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            string message = null;
            // SelectedValue is null when there are no profiles, so Start then asks for the
            // mandatory field.
            if (cmbProfile.SelectedValue == null)
                message = Constants.ENTER_MANDATORY_FEILDS_MSG;
            else if (rbRange.Checked && dtpTo.Value.Date <= dtpFrom.Value.Date)
                message = Constants.TODATEGREATERTHANFROMDATE;
            if (message != null)
            {
                Util.ShowAlert("Fendevo", Common.ConfigurationManager.PRODUCTNAME + Common.ConfigurationManager.PRODUCTVERSION, message, Choice.OK, IconType.INFORMATION);
                return;
            }
            // Full is the default when neither of the other two types is checked.
            string backupType = rbRange.Checked ? "RANGE" : (rbIncremental.Checked ? "INCREMENTAL" : "FULL");
            // Raised before the history row is written and the thread starts.
            if (BackupStart != null)
                BackupStart();
            // .Date drops the picker's time of day; the 64-bit profile id is narrowed to int.
            new BusinessAccessLayer().startBackup(Convert.ToInt32(cmbProfile.SelectedValue), backupType, dtpFrom.Value.Date, dtpTo.Value.Date, rbPST.Checked ? "PST" : "EML");
        }
    }
}
