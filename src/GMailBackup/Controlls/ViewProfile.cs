/*
 * Lists the stored profiles in a read-only grid and turns the selected row into edit or delete
 * requests for the host. Edit raises Edit and then GridEditProfile with the row's fields. Delete
 * asks for confirmation, deletes the profile by id through the business layer and raises
 * RefreshOnDelete. Cancel only raises Cancel.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using PrinoVex.UIFramework;

namespace GMailBackup.Controlls
{
    /// <summary>
    /// Lists the profiles, to edit or delete one.
    /// </summary>
    public class ViewProfile : UserControl
    {
        /// <summary>
        /// Carries every field of the selected row as text, except the id; ENABLESSL arrives as
        /// whatever string the table holds.
        /// </summary>
        public delegate void OnGridEditProfile(string f_profileName, string f_destinationFolder, string f_enableSSL, string f_userName, string f_password, int f_profileID);
        public event OnGridEditProfile GridEditProfile;
        public delegate void OnCancel();
        public event OnCancel Cancel;
        public delegate void OnRefreshOnDelete();
        public event OnRefreshOnDelete RefreshOnDelete;
        public delegate void OnEdit();
        public event OnEdit Edit;

        internal DataGridView gridProfiles = new DataGridView { ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, Location = new Point(30, 60), Size = new Size(700, 300), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
        internal Button btnEdit = new Button { Text = "Edit", Location = new Point(30, 375) };
        internal Button btnDelete = new Button { Text = "Delete", Location = new Point(120, 375) };
        internal Button btnCancel = new Button { Text = "Cancel", Location = new Point(210, 375) };

        public ViewProfile()
        {
            Controls.Add(new Label { Text = "Profiles", Font = new Font(Font.FontFamily, 14F, FontStyle.Bold), Location = new Point(30, 20), AutoSize = true });
            Controls.AddRange(new Control[] { gridProfiles, btnEdit, btnDelete, btnCancel });
            gridProfiles.DataSource = new BusinessAccessLayer().getProfiles();
            gridProfiles.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.gridProfiles_DataBindingComplete);
            btnEdit.Click += new EventHandler(this.btnEdit_Click);
            btnDelete.Click += new EventHandler(this.btnDelete_Click);
            btnCancel.Click += new EventHandler(this.btnCancel_Click);
        }

        private void gridProfiles_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Both columns are hidden but remain in the bound rows, so btnEdit_Click can still
            // pass the id and password on.
            gridProfiles.Columns["PROFILEID"].Visible = false;
            gridProfiles.Columns["PASSWORD"].Visible = false;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (Cancel != null)
                Cancel();
        }

        private DataRow selectedProfile()
        {
            // Returns null when no row is current; the cast expects a DataTable as the grid's
            // source.
            return gridProfiles.CurrentRow == null ? null : ((DataRowView)gridProfiles.CurrentRow.DataBoundItem).Row;
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            DataRow profile = selectedProfile();
            if (profile == null)
                return;
            // Edit is raised before GridEditProfile, so a handler of the second can rely on what a
            // handler of the first set up.
            if (Edit != null)
                Edit();
            if (GridEditProfile != null)
                GridEditProfile(profile["PROFILENAME"].ToString(), profile["DESTINATIONFOLDER"].ToString(), profile["ENABLESSL"].ToString(), profile["USERNAME"].ToString(), profile["PASSWORD"].ToString(), Convert.ToInt32(profile["PROFILEID"]));
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            DataRow profile = selectedProfile();
            if (profile == null)
                return;
            // Only an explicit No cancels; any other result of the dialog goes on to delete the
            // profile.
            if (Util.ShowAlert("Fendevo", Common.ConfigurationManager.PRODUCTNAME + Common.ConfigurationManager.PRODUCTVERSION, "Are you sure, you like to delete the profile " + profile["PROFILENAME"] + " ?", Choice.YESNO, IconType.INFORMATION) == DialogResult.No)
                return;
            new BusinessAccessLayer().deleteProfile(Convert.ToInt32(profile["PROFILEID"]));
            // The grid is not rebound here and keeps showing the deleted row unless a
            // RefreshOnDelete handler rebuilds the screen.
            if (RefreshOnDelete != null)
                RefreshOnDelete();
        }
    }
}
