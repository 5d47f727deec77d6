/*
 * Drives the GMailBackup program through its main window. Tests click toolbar and screen buttons
 * with PerformClick and fill the screens' text boxes. They then read back the screen shown in
 * panelforUserControl, the database through BusinessAccessLayer and DataAccessManager, and the
 * files saved under a temporary folder. MainWindowFixture builds and shows one FrmMain that every
 * test of the class reuses, so each constructor resets what carries over and Dispose undoes the
 * rest. Backups keep running after startBackup returns, so tests call waitForBackup before reading
 * the history row that ObjectHolder.LOGHISTORYID points at.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GMailBackup;
using GMailBackup.Common;
using GMailBackup.Controlls;
using PrinoVex.Gadgets;
using PrinoVex.UIFramework;
using Xunit;

namespace Tests
{
    /// <summary>The main window, shown once for the program's tests.</summary>
    public class MainWindowFixture : IDisposable
    {
        /// <summary>
        /// Kept for the whole class; tests read its current screen through the Screen property and
        /// switch screens through its LoadControll methods and toolbar buttons.
        /// </summary>
        public readonly FrmMain Form;

        public MainWindowFixture()
        {
            Form = new FrmMain();
            Form.Show();
        }

        public void Dispose()
        {
            Form.Hide();
        }
    }

    /// <summary>
    /// The program's jobs through its own classes as FrmMain joins them, against the seeded IMAP
    /// stand-in. Alerts are answered Yes/OK and recorded.
    /// </summary>
    public class ProgramTests : IClassFixture<MainWindowFixture>, IDisposable
    {
        private readonly FrmMain m_form;
        private readonly List<string> m_alerts = new List<string>();
        /// <summary>
        /// Each test gets its own backup folder; the profiles it creates point there, so saved
        /// mails never mix between tests.
        /// </summary>
        private readonly string m_dir = BackupEmailTests.TempDir();
        private readonly BusinessAccessLayer m_bal = new BusinessAccessLayer();
        private readonly DataAccessManager m_dam = new DataAccessManager();
        /// <summary>
        /// Set only by onLoginFailed, which is attached to the static
        /// BackupProgress.LoginFailedEvent for the duration of one test.
        /// </summary>
        private bool m_isLoginFailed;
        private readonly List<Control> m_shown = new List<Control>();

        public ProgramTests(MainWindowFixture fixture)
        {
            m_form = fixture.Form;
            // Deleting the database file before each test is what lets later checks read
            // getProfiles().Rows[0], use getProfileCount() and count history rows as if only this
            // test's rows exist.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database.sdf"));
            ObjectHolder.PROFILEID = 0;
            // Util.ShowAlert and ShowAboutUs both call through this field, so every alert the
            // program raises lands in answerAlert instead of a modal box that would block the test
            // thread.
            Util.m_showMessage = new Util.OnShowMessage(this.answerAlert);
            // Every screen loaded into the panel is recorded, even one replaced before the test
            // looks. This lets a test check how many times a given screen was shown.
            m_form.panelforUserControl.ControlAdded += new ControlEventHandler(this.onScreenShown);
        }

        private void onScreenShown(object sender, ControlEventArgs e)
        {
            m_shown.Add(e.Control);
        }

        private DialogResult answerAlert(string f_message, string f_caption, MessageBoxButtons f_buttons, MessageBoxIcon f_icon)
        {
            m_alerts.Add(f_message);
            // Yes/No prompts are answered Yes, so confirmations such as the one for Cancel go
            // ahead; every other alert gets OK.
            return f_buttons == MessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
        }

        public void Dispose()
        {
            // A new delegate over the same object and method compares equal to the one added in
            // the constructor, so this removes that handler.
            m_form.panelforUserControl.ControlAdded -= new ControlEventHandler(this.onScreenShown);
            // ResumeFromHistory lowers this static count to 4; restoring it here keeps the value
            // 100, which the demo test expects, even when that test fails before its own reset.
            Constants.DEMOMAILCOUNT = 100;
            Directory.Delete(m_dir, true);
        }

        private Control Screen
        {
            // Assumes the panel holds only the current screen, so the first control is the one in
            // view.
            get { return m_form.panelforUserControl.Controls[0]; }
        }

        private void fillProfile(CreateProfile screen, string name, string user, string password, string folder)
        {
            screen.txtProfileName.Text = name;
            screen.txtMailId.Text = user;
            screen.txtPassword.Text = password;
            screen.txtBackupFolder.Text = folder;
        }

        /// <summary>
        /// The last argument true is the SSL setting: the edit test passes false and then finds
        /// checkBoxSSL unchecked and ENABLESSL stored as "False".
        /// </summary>
        private int createProfile(string name, string user = BackupEmailTests.User)
        {
            return m_bal.createProfile(name, user, BackupEmailTests.Password, m_dir, true);
        }

        /// <summary>Lets the window handle its messages until the running backup has ended.</summary>
        private void waitForBackup()
        {
            // The 60-second limit turns a run that never ends into a failed assertion instead of
            // an endless loop. The loop keeps going while either the running flag is set or the
            // progress screen is still in view.
            DateTime end = DateTime.Now.AddSeconds(60);
            while ((ObjectHolder.ISBACKUPRUNNING || Screen is BackupProgress) && DateTime.Now < end)
            {
                // The test thread owns the window but runs no message loop, so DoEvents is what
                // lets queued window work, such as switching to the next screen, happen.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // This is reached with the flag still set only when the deadline passed.
            Assert.False(ObjectHolder.ISBACKUPRUNNING);
        }

        private DataRow history()
        {
            // LOGHISTORYID holds the id of the latest run; the query passes it as the @p0
            // parameter and takes the single matching row.
            return m_dam.getDataTable("SELECT * FROM LOGHISTORY WHERE LOGHISTORYID = @p0", ObjectHolder.LOGHISTORYID).Rows[0];
        }

        private string[] savedEml(string runFolder)
        {
            return BackupEmailTests.EmlNames(Path.Combine(m_dir, "Profile", BackupEmailTests.User, runFolder));
        }

        [Fact]
        public void MainWindowStartsAsDemoVersionWithWelcome()
        {
            // Util.IsFullVersion always returns false, so the title always carries the demo
            // suffix.
            Assert.Equal(ConfigurationManager.PRODUCTNAME + ConfigurationManager.PRODUCTVERSION_EXTERNAL + " - Demo Version", m_form.Text);
            m_form.toolStripButton_Home.PerformClick();
            Assert.Equal("Start Backup", ((WelCome)Screen).FirstLink);
            Assert.True(m_form.toolStripButtonBuy.Visible);
        }

        [Fact]
        public void CreateProfileTestsTheLoginStoresThePasswordEncryptedAndLeadsToBackup()
        {
            m_form.LoadControllProfile();
            fillProfile((CreateProfile)Screen, "Mine", BackupEmailTests.User, BackupEmailTests.Password, m_dir);
            ((CreateProfile)Screen).btnCreateProfile.PerformClick();

            // Both alerts are expected in this order: the login is checked against the IMAP server
            // before the profile is stored.
            Assert.Equal(new[] { Constants.MSG_LOGIN_SUCCESSFULL, Constants.MSGPROFILECREATEDSUCCESSFULLY }, m_alerts);
            DataRow profile = m_bal.getProfiles().Rows[0];
            Assert.Equal("Mine", profile["PROFILENAME"]);
            Assert.NotEqual(BackupEmailTests.Password, profile["PASSWORD"]);
            // The stored value must differ from the typed password yet decrypt back to it.
            Assert.Equal(BackupEmailTests.Password, m_bal.decryptPassword(profile["PASSWORD"].ToString()));
            // After creating the profile, the window moves on to the Backup screen with the new
            // profile already selected.
            Assert.Equal(profile["PROFILEID"], ((Backup)Screen).cmbProfile.SelectedValue);
        }

        [Fact]
        public void ProfileChecksRefuseBadEntries()
        {
            // This is one character over the 255 that the two LESSTHAN_255C messages name; it is
            // used once as a profile name and once as a folder.
            string longText = new string('a', 256);
            var cases = new[]
            {
                new[] { "", BackupEmailTests.User, "secret", m_dir, Constants.MSGENTERALLPROFILEDETAIL },
                new[] { "P", "", "secret", m_dir, Constants.MSGENTERUNAME },
                new[] { "P", BackupEmailTests.User, "", m_dir, Constants.MSGENTERPWD },
                new[] { longText, BackupEmailTests.User, "secret", m_dir, Constants.MSG_PROFILE_MUST_LESSTHAN_255C },
                new[] { "P", BackupEmailTests.User, "secret", longText, Constants.MSG_FOLDER_MUST_LESSTHAN_255C },
                new[] { "taken", BackupEmailTests.User, "secret", m_dir, Constants.MSGALREADYEXIST },
                new[] { "P", BackupEmailTests.User, "wrong", m_dir, Constants.LOGIN_FAILURE_STATUS_MSG },
            };
            // The profile is created as "Taken" while the matching case types "taken", so the
            // expected MSGALREADYEXIST means the name check ignores case.
            createProfile("Taken");
            foreach (var c in cases)
            {
                // Only the last alert of each case is compared, since a case can raise earlier
                // alerts, such as a successful login, before the refusal.
                m_alerts.Clear();
                m_form.LoadControllProfile();
                fillProfile((CreateProfile)Screen, c[0], c[1], c[2], c[3]);
                ((CreateProfile)Screen).btnCreateProfile.PerformClick();
                Assert.Equal(c[4], m_alerts.Last());
            }
            // Together with "Taken", this brings the count to exactly DEMOPROFILECOUNT, since none
            // of the refused cases above stored a profile.
            for (int i = 2; i <= Constants.DEMOPROFILECOUNT; i++)
            {
                createProfile("Profile " + i);
            }
            m_alerts.Clear();
            // The screen is still the CreateProfile left by the last case, whose wrong password
            // kept it from moving on.
            fillProfile((CreateProfile)Screen, "Sixth", BackupEmailTests.User, "secret", m_dir);
            ((CreateProfile)Screen).btnCreateProfile.PerformClick();
            Assert.Equal(new[] { Constants.MSGDEMOPROFILE + Constants.DEMOPROFILECOUNT + " profiles." }, m_alerts);
            // The refused profile is not stored, so the count stays at the limit.
            Assert.Equal(Constants.DEMOPROFILECOUNT, m_bal.getProfileCount());
        }

        [Fact]
        public void EditAndDeleteAProfileFromTheProfileList()
        {
            // The profile is stored with SSL off, and the checks below confirm the edit screen
            // shows it that way.
            m_bal.createProfile("Mine", BackupEmailTests.User, BackupEmailTests.Password, m_dir, false);
            m_form.toolStripBtn_CreateProfile.PerformClick();
            ((ViewProfile)Screen).btnEdit.PerformClick();

            var edit = (CreateProfile)Screen;
            // The mail id cannot be changed while editing, and the password box shows the
            // decrypted password.
            Assert.False(edit.txtMailId.Enabled);
            Assert.False(edit.checkBoxSSL.Checked);
            Assert.Equal(BackupEmailTests.Password, edit.txtPassword.Text);
            edit.txtBackupFolder.Text = m_dir + "/other";
            edit.btnUpdateProfile.PerformClick();
            // An update checks the login again before storing, just as creation does.
            Assert.Equal(new[] { Constants.MSG_LOGIN_SUCCESSFULL, Constants.MSGPROFILEUPDATESUCCESSFULLY }, m_alerts);
            Assert.Equal(m_dir + "/other", m_bal.getProfiles().Rows[0]["DESTINATIONFOLDER"]);
            Assert.Equal("False", m_bal.getProfiles().Rows[0]["ENABLESSL"]);

            ((ViewProfile)Screen).btnDelete.PerformClick();
            Assert.Equal(0, m_bal.getProfileCount());
            Assert.IsType<ViewProfile>(Screen);
        }

        [Fact]
        public void FullBackupToEmlRunsFromTheBackupScreenThroughProgressToTheReport()
        {
            // Setting PROFILEID lets the Backup screen start with this profile selected. That
            // screen is loaded, left and loaded again before Start, and the Single check after the
            // run still expects just one BackupProgress.
            ObjectHolder.PROFILEID = createProfile("Mine");
            m_form.LoadControllBackup();
            m_form.LoadControllProfile();
            m_form.LoadControllBackup();
            ((Backup)Screen).btnStart.PerformClick();
            // The toolbar's Backup button is expected to be disabled while the run is going.
            Assert.False(m_form.toolStripBtn_Backup.Enabled);
            waitForBackup();
            Assert.Single(m_shown.OfType<BackupProgress>());

            DataRow run = history();
            Assert.Equal(BackupEmailTests.AllSubjects, savedEml(run["RUNFOLDER"].ToString()));
            // Two folders are expected: an empty mailbox still gets its folder, and the mailbox
            // "Archived newsletters" is saved under its name with "~" appended, with no folder of
            // the plain name.
            Assert.True(Directory.Exists(Path.Combine(run["BACKUPLOCATION"].ToString(), "Empty")));
            Assert.True(Directory.Exists(Path.Combine(run["BACKUPLOCATION"].ToString(), "Archived newsletters~")));
            Assert.False(Directory.Exists(Path.Combine(run["BACKUPLOCATION"].ToString(), "Archived newsletters")));
            Assert.Equal("Completed", run["STATUS"]);
            // The long literal matters: Assert.Equal compares the boxed column value with object
            // equality, so an int 9 would not equal a long 9.
            Assert.Equal(9L, run["MAILSAVEDCOUNT"]);
            DataTable log = m_dam.getDataTable("SELECT [STATUS] FROM LOGDETAIL WHERE LOGHISTORYID = @p0", run["LOGHISTORYID"]);
            // One LOGDETAIL row is expected per saved mail, and each must read SavedSuccessfully.
            Assert.Equal(9, log.Rows.Count);
            foreach (DataRow row in log.Rows)
            {
                Assert.Equal("SavedSuccessfully", row[0]);
            }
            var report = (Report)Screen;
            Assert.Equal(Constants.BACKUPCOMPLETED + run["BACKUPLOCATION"], report.lblStatus.Text);
            Assert.Equal("Mails saved: 9", report.lblCount.Text);
            Assert.Equal(Constants.ZEROERRORCOUNT, report.lblErrors.Text);
        }

        [Fact]
        public void SaveEmlGivesEveryMailAFileOfItsOwnEndingInEml()
        {
            var imap = new Chilkat.Imap { Port = 993 };
            Assert.True(new GMailBackupLib.BackupEmail(BackupEmailTests.User, BackupEmailTests.Password, 993, true, true, m_dir).ConnectToImapServer(ref imap, BackupEmailTests.User, BackupEmailTests.Password));
            imap.SelectMailbox("INBOX");
            // This takes the first UID that an ALL search returns, as a real mail to save
            // repeatedly.
            Chilkat.Email email = imap.FetchSingle(imap.Search("ALL", true).GetId(0), true);
            var export = new ExportManager();
            string finalPath = null;
            for (int i = 0; i < 102; i++)
            {
                // All 102 saves of one mail into the same folder must succeed and leave 102
                // distinct files, so no save overwrites an earlier one.
                Assert.True(export.SaveEML(email, 0, null, "INBOX", 0, m_dir, BackupEmailTests.User, "FULL", "run1", false, out finalPath));
            }
            Assert.Equal(102, Directory.GetFiles(finalPath).Length);

            // A path over 255 characters: the name is cut, not the extension.
            string longDir = Path.Combine(m_dir, new string('d', 201 - m_dir.Length));
            // longDir is exactly 202 characters long (m_dir, one separator, and 201 minus m_dir's
            // length of 'd'). The folders added under it push the full file path past 255, and the
            // saved path is expected to end in ".eml" with a length from 250 to 255.
            Assert.True(export.SaveEML(email, 0, null, "INBOX", 0, longDir, BackupEmailTests.User, "FULL", "run1", false, out finalPath));
            // The new long folder holds just the one mail saved into it.
            string saved = Directory.GetFiles(finalPath).Single();
            Assert.EndsWith(".eml", saved);
            Assert.InRange(saved.Length, 250, 255);
        }

        [Fact]
        public void BackupScreenChecksTheProfileAndTheDateRange()
        {
            // With PROFILEID reset to 0 by the constructor, no profile is chosen and Start only
            // raises the mandatory-fields alert.
            m_form.LoadControllBackup();
            ((Backup)Screen).btnStart.PerformClick();
            Assert.Equal(Constants.ENTER_MANDATORY_FEILDS_MSG, m_alerts.Last());

            ObjectHolder.PROFILEID = createProfile("Mine");
            m_form.LoadControllBackup();
            var backup = (Backup)Screen;
            backup.rbRange.Checked = true;
            backup.dtpFrom.Value = new DateTime(2025, 1, 2);
            backup.dtpTo.Value = new DateTime(2025, 1, 2);
            backup.btnStart.PerformClick();
            // An equal From and To date is refused. No run starts and no history row is written.
            Assert.Equal(Constants.TODATEGREATERTHANFROMDATE, m_alerts.Last());
            Assert.False(ObjectHolder.ISBACKUPRUNNING);
            Assert.Empty(m_bal.getHistory().Rows);
        }

        private void onLoginFailed()
        {
            m_isLoginFailed = true;
        }

        [Fact]
        public void BackupWhoseLoginFailsIsInterrupted()
        {
            // The event is static, so the handler is removed in the finally block; otherwise it
            // would stay attached for every later test.
            BackupProgress.OnLoginFailed handler = new BackupProgress.OnLoginFailed(this.onLoginFailed);
            BackupProgress.LoginFailedEvent += handler;
            try
            {
                m_form.LoadControllBackup();
                // The profile holds a wrong password, so the run's login fails. The run is
                // expected to end Interrupted with the report saying so.
                m_bal.startBackup(m_bal.createProfile("Mine", BackupEmailTests.User, "wrong", m_dir, true), "FULL", DateTime.Now, DateTime.Now, "EML");
                waitForBackup();
            }
            finally
            {
                BackupProgress.LoginFailedEvent -= handler;
            }
            Assert.True(m_isLoginFailed);
            Assert.Equal("Interrupted", history()["STATUS"]);
            Assert.Equal(Constants.INTERRUPT_BACKUP_MSG, ((Report)Screen).lblStatus.Text);
        }

        [Fact]
        public void RangeAndIncrementalBackupsSaveOnlyTheirMails()
        {
            int id = createProfile("Mine");
            // A completed FULL run is written straight into the history, before either run this
            // test starts.
            m_dam.insertRow("LOGHISTORY", new[] { "PROFILEID", "BACKUPTYPE", "STARTTIME", "STATUS" }, new object[] { id, "FULL", new DateTime(2025, 6, 1), "Completed" });
            m_bal.startBackup(id, "RANGE", new DateTime(2025, 1, 1), new DateTime(2025, 12, 31), "EML");
            waitForBackup();
            // Only three of the seeded mails are expected for this range.
            Assert.Equal(new[] { "Holiday photos", "Meeting notes", "Project review" }, savedEml(history()["RUNFOLDER"].ToString()));
            Assert.Equal("Completed", history()["STATUS"]);

            string file = Path.Combine(Environment.GetEnvironmentVariable("IMAP_RUN_DIR") ?? "/tmp/gmailbackup-imap", "mail", BackupEmailTests.User, "INBOX", "cur", "9001:2,S");
            File.WriteAllText(file, "From: a@example.com\r\nSubject: Added today\r\nDate: " + DateTime.Now.ToString("r") + "\r\n\r\nNew.\r\n");
            try
            {
                Thread.Sleep(1000);
                new BusinessAccessLayer().startBackup(id, "INCREMENTAL", DateTime.Now, DateTime.Now, "EML");
                waitForBackup();
                Assert.Equal(new[] { "Added today", "Holiday photos" }, savedEml(history()["RUNFOLDER"].ToString()));
            }
            finally
            {
                // Removing the added mail in finally returns the seeded INBOX to the mails that
                // the other tests' counts expect.
                File.Delete(file);
            }
        }

        [Fact]
        public void PstBackupWritesEveryMailToTheStore()
        {
            m_bal.startBackup(createProfile("Mine"), "FULL", DateTime.Now, DateTime.Now, "PST");
            waitForBackup();

            string store = File.ReadAllText(history()["BACKUPLOCATION"].ToString());
            foreach (string subject in BackupEmailTests.AllSubjects)
            {
                Assert.Contains("Subject: " + subject, store);
            }
            Assert.Contains("Folder: Work/Projects\r\n", store);
            Assert.Equal(9, ObjectHolder.MAILSAVEDCOUNT);
        }

        [Fact]
        public void DemoVersionStopsTheBackupAfterTheDemoMailCount()
        {
            // With IsFullVersion always false, the demo account's run is expected to stop at
            // Constants.DEMOMAILCOUNT (100), end Interrupted and set ISDEMOLIMIT.
            m_bal.startBackup(createProfile("Demo", "demo@example.com"), "FULL", DateTime.Now, DateTime.Now, "EML");
            waitForBackup();

            Assert.Equal(100L, history()["MAILSAVEDCOUNT"]);
            Assert.Equal("Interrupted", history()["STATUS"]);
            Assert.True(ObjectHolder.ISDEMOLIMIT);
        }

        [Fact]
        public void CancelStopsTheRunAndTheReportSaysInterrupted()
        {
            m_form.LoadControllBackup();
            m_bal.startBackup(createProfile("Mine"), "FULL", DateTime.Now, DateTime.Now, "EML");
            // Pumps messages until the progress screen replaces the Backup screen, so that its
            // Cancel button exists to click.
            while (!(Screen is BackupProgress))
            {
                Application.DoEvents();
            }
            ((BackupProgress)Screen).btnCancel.PerformClick();
            // The cancel confirmation is the only alert, and answerAlert answers it Yes. The stop
            // status message is expected at once, before the run has actually ended.
            Assert.Equal(new[] { Constants.MSGCANCELCONFIRMATION }, m_alerts);
            Assert.Equal(Constants.STOP_BACKUP_STATUS_MSG, ObjectHolder.STATUSMESSAGE);
            waitForBackup();

            Assert.Equal("Interrupted", history()["STATUS"]);
            Assert.Equal(Constants.INTERRUPT_BACKUP_MSG, ((Report)Screen).lblStatus.Text);
        }

        [Fact]
        public void ResumeFromHistoryFinishesAnInterruptedRunWithoutRepeats()
        {
            // Lowering the demo count to 4 stops the first run early, leaving an interrupted run
            // in the history. The count is put back to 100 before resuming so the resumed run can
            // reach all nine mails.
            Constants.DEMOMAILCOUNT = 4;
            m_bal.startBackup(createProfile("Mine"), "FULL", DateTime.Now, DateTime.Now, "EML");
            waitForBackup();
            Assert.Equal("Interrupted", history()["STATUS"]);
            Constants.DEMOMAILCOUNT = 100;

            m_form.toolStripBtn_History.PerformClick();
            ((History)Screen).btnResume.PerformClick();
            waitForBackup();

            Assert.Equal("Completed", history()["STATUS"]);
            Assert.Equal(9L, history()["MAILSAVEDCOUNT"]);
            // The exact list, with no "_0" names, shows that the mails saved before the
            // interruption were not saved again by the resumed run.
            Assert.Equal(BackupEmailTests.AllSubjects, savedEml(history()["RUNFOLDER"].ToString()));

            // The report of a past run, with nothing of that run left in the shared state.
            ObjectHolder.ISINTERRUPTED = true;
            ObjectHolder.MAILSAVEDCOUNT = 0;
            ObjectHolder.BACKUPLOCATION = "";
            m_form.toolStripBtn_History.PerformClick();
            // Cleared so that Single counts only screens added by the Report click.
            m_shown.Clear();
            ((History)Screen).btnReport.PerformClick();
            Assert.Single(m_shown.OfType<Report>());
            // With the shared state emptied above, the expected text can come only from the run's
            // history row.
            Assert.Equal(Constants.BACKUPCOMPLETED + history()["BACKUPLOCATION"], ((Report)Screen).lblStatus.Text);
            Assert.Equal("Mails saved: 9", ((Report)Screen).lblCount.Text);
        }

        /// <summary>A second main window that closes as soon as it is shown.</summary>
        private void runOtherWindow()
        {
            try
            {
                // A second main window on its own STA thread with its own message loop; closing it
                // is what the test expects to record the stop of the run started from the first
                // window.
                FrmMain other = new FrmMain();
                other.Shown += new EventHandler(this.closeOnShown);
                Application.Run(other);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void closeOnShown(object sender, EventArgs e)
        {
            ((Form)sender).Close();
        }

        [Fact]
        public void ClosingTheWindowDuringARunRecordsTheStop()
        {
            m_form.LoadControllBackup();
            m_bal.startBackup(createProfile("Mine"), "FULL", DateTime.Now, DateTime.Now, "EML");
            Thread window = new Thread(new ThreadStart(this.runOtherWindow));
            // Windows Forms windows need a single-threaded apartment, and Join blocks the test
            // until the other window's loop has ended.
            window.SetApartmentState(ApartmentState.STA);
            window.Start();
            window.Join();

            Assert.Equal("Interrupted", history()["STATUS"]);
            Assert.NotEqual(DBNull.Value, history()["STOPTIME"]);
            // Waiting for the run to finish leaves no backup running for the tests that follow.
            waitForBackup();
        }
    }
}
