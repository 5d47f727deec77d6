/*
 * Lays out the profile form in code and checks the entries in a fixed order, then tries a real
 * sign-in to Gmail through BackupEmail before saving anything. Create stores the new profile's id
 * and name in ObjectHolder, so the Backup screen that FrmMain loads next preselects it. Update
 * edits the profile whose id is in ObjectHolder.PROFILEID. The visibility of btnUpdateProfile
 * decides the mode, both for the buttons shown and for which cancel event is raised.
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
    /// Creates a profile (or, with btnUpdateProfile shown, edits one) and leads on to the backup.
    /// </summary>
    public class CreateProfile : UserControl
    {
        public delegate void OnCancel();
        public event OnCancel Cancel;
        public delegate void OnCancelUpdate();
        public event OnCancelUpdate CancelUpdate;
        public delegate void OnLoadReport();
        public static event OnLoadReport LoadReport;

        internal TextBox txtProfileName = new TextBox();
        internal TextBox txtMailId = new TextBox();
        /// <summary>
        /// The password is shown masked and is kept untrimmed, so spaces count as part of it.
        /// </summary>
        internal TextBox txtPassword = new TextBox { UseSystemPasswordChar = true };
        internal TextBox txtBackupFolder = new TextBox();
        internal CheckBox checkBoxSSL = new CheckBox { Text = "Use secured connection (SSL)", AutoSize = true };
        internal Button btnCreateProfile = new Button { Text = "Create", Width = 100 };
        internal Button btnUpdateProfile = new Button { Text = "Update", Width = 100, Visible = false };
        internal Button btnExistingProfile = new Button { Text = "Use existing profile", Width = 150 };
        internal Button btnCancel = new Button { Text = "Cancel", Width = 100 };

        public CreateProfile()
        {
            string[] captions = { "Profile name *", "Gmail id *", "Password *", "Backup folder *" };
            TextBox[] boxes = { txtProfileName, txtMailId, txtPassword, txtBackupFolder };
            Controls.Add(new Label { Text = "Profile", Font = new Font(Font.FontFamily, 14F, FontStyle.Bold), Location = new Point(30, 20), AutoSize = true });
            // Rows are 35 pixels apart; each label sits 3 pixels below its box, for example 73
            // against 70.
            for (int i = 0; i < boxes.Length; i++)
            {
                Controls.Add(new Label { Text = captions[i], Location = new Point(30, 73 + 35 * i), AutoSize = true });
                boxes[i].Location = new Point(170, 70 + 35 * i);
                boxes[i].Width = 300;
                Controls.Add(boxes[i]);
            }
            checkBoxSSL.Location = new Point(170, 215);
            // Create and Update share one spot, and only one of them is meant to be visible.
            btnCreateProfile.Location = btnUpdateProfile.Location = new Point(170, 260);
            btnCancel.Location = new Point(280, 260);
            btnExistingProfile.Location = new Point(390, 260);
            Controls.AddRange(new Control[] { checkBoxSSL, btnCreateProfile, btnUpdateProfile, btnCancel, btnExistingProfile });

            btnCreateProfile.Click += new EventHandler(this.btnCreateProfile_Click);
            btnUpdateProfile.Click += new EventHandler(this.btnUpdateProfile_Click);
            btnCancel.Click += new EventHandler(this.btnCancel_Click);
            btnExistingProfile.Click += new EventHandler(this.btnExistingProfile_Click);
        }

        /// <summary>
        /// All alerts of this screen use the same title and an OK button.
        /// </summary>
        private static DialogResult showAlert(string f_message)
        {
            return Util.ShowAlert("Fendevo", Common.ConfigurationManager.PRODUCTNAME + Common.ConfigurationManager.PRODUCTVERSION, f_message, Choice.OK, IconType.INFORMATION);
        }

        /// <summary>
        /// The first check the entries fail, or null when they pass.
        /// </summary>
        internal string validateProfile(int f_profileID, bool f_isNew)
        {
            BusinessAccessLayer objBAL = new BusinessAccessLayer();
            // The checks run in order and the first failure wins, so an empty name is reported
            // before an empty mail id.
            if (txtProfileName.Text.Trim() == "" || txtBackupFolder.Text.Trim() == "")
                return Constants.MSGENTERALLPROFILEDETAIL;
            if (txtMailId.Text.Trim() == "")
                return Constants.MSGENTERUNAME;
            // The password is not trimmed, so a password made only of spaces passes.
            if (txtPassword.Text == "")
                return Constants.MSGENTERPWD;
            // Lengths are measured on the untrimmed text, while the duplicate check below uses the
            // trimmed name.
            if (txtProfileName.Text.Length > 255)
                return Constants.MSG_PROFILE_MUST_LESSTHAN_255C;
            if (txtBackupFolder.Text.Length > 255)
                return Constants.MSG_FOLDER_MUST_LESSTHAN_255C;
            if (objBAL.isProfileExist(txtProfileName.Text.Trim(), f_profileID))
                return Constants.MSGALREADYEXIST;
            // The demo limit applies only when creating, so editing is still possible once the
            // limit is reached.
            if (f_isNew && !Util.IsFullVersion() && objBAL.getProfileCount() >= Constants.DEMOPROFILECOUNT)
                return Constants.MSGDEMOPROFILE + Constants.DEMOPROFILECOUNT + " profiles.";
            return null;
        }

        /// <summary>
        /// Checks the entries, then signs in to Gmail with them once.
        /// </summary>
        private bool checkProfile(int f_profileID, bool f_isNew)
        {
            string message = validateProfile(f_profileID, f_isNew);
            if (message != null)
            {
                showAlert(message);
                return false;
            }
            // LogIn blocks the UI thread, so the wait cursor is shown while it runs.
            Cursor = Cursors.WaitCursor;
            BackupEmail objBackup = new BackupEmail(txtMailId.Text.Trim(), txtPassword.Text, 993, checkBoxSSL.Checked, true, txtBackupFolder.Text.Trim());
            // The current time is passed as both ends of the date range; only whether the sign-in
            // works is used.
            bool isLoggedIn = objBackup.LogIn(DateTime.Now, DateTime.Now, true);
            Cursor = Cursors.Default;
            // The result is shown whether the sign-in worked or not.
            showAlert(isLoggedIn ? Constants.MSG_LOGIN_SUCCESSFULL : Constants.LOGIN_FAILURE_STATUS_MSG);
            return isLoggedIn;
        }

        private void btnCreateProfile_Click(object sender, EventArgs e)
        {
            if (!checkProfile(0, true))
                return;
            // Storing the new id lets the Backup screen preselect this profile.
            ObjectHolder.PROFILEID = new BusinessAccessLayer().createProfile(txtProfileName.Text.Trim(), txtMailId.Text.Trim(), txtPassword.Text, txtBackupFolder.Text.Trim(), checkBoxSSL.Checked);
            ObjectHolder.PROFILENAME = txtProfileName.Text.Trim();
            // FindForm must return the FrmMain that hosts this control; the cast fails for any
            // other form.
            showAlert(Constants.MSGPROFILECREATEDSUCCESSFULLY);
            ((FrmMain)FindForm()).LoadControllBackup();
        }

        private void btnUpdateProfile_Click(object sender, EventArgs e)
        {
            // The edited profile's own id is excluded from the duplicate-name check.
            if (!checkProfile(ObjectHolder.PROFILEID, false))
                return;
            // The mail id is used for the sign-in test but is not among the values updateProfile
            // writes.
            new BusinessAccessLayer().updateProfile(ObjectHolder.PROFILEID, txtProfileName.Text.Trim(), txtPassword.Text, txtBackupFolder.Text.Trim(), checkBoxSSL.Checked);
            showAlert(Constants.MSGPROFILEUPDATESUCCESSFULLY);
            if (CancelUpdate != null)
                CancelUpdate();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // In edit mode, cancel returns through CancelUpdate; otherwise Cancel is raised.
            if (btnUpdateProfile.Visible)
            {
                if (CancelUpdate != null)
                    CancelUpdate();
            }
            else if (Cancel != null)
            {
                Cancel();
            }
        }

        /// <summary>
        /// Goes on to the backup of a profile that already exists.
        /// </summary>
        private void btnExistingProfile_Click(object sender, EventArgs e)
        {
            ((FrmMain)FindForm()).LoadControllBackup();
        }
    }
}
