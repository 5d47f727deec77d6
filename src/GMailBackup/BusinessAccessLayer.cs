/*
 * Keeps the backup profiles in the PROFILE table with AES-encrypted passwords, and runs one backup
 * per instance. startBackup or resumeBackup loads the profile and a LOGHISTORY row into the
 * instance fields, and startThread then publishes the run in ObjectHolder and starts a background
 * thread on runBackup. That thread drives BackupEmail, whose events come back to the on...
 * handlers here. These handlers log each mail in LOGDETAIL, save it through ExportManager as EML
 * files or into a PST file, and update the counters the progress screen polls. The run's folder
 * lists and counts are written back to LOGHISTORY so that an interrupted run can be resumed.
 */
namespace GMailBackup
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using GMailBackup.Common;
    using GMailBackupLib;
    using GMailBackupLib.Events;
    using PrinoVex.UIFramework;

    /// <summary>
    /// Profiles, backup runs and their history, between the screens and the data layer.
    /// </summary>
    internal class BusinessAccessLayer
    {
        /// <summary>
        /// Handlers run on the worker thread, so a screen that reacts to this must hand any control
        /// updates over to its UI thread.
        /// </summary>
        internal delegate void OnDownloadStart();
        /// <summary>
        /// Raised from the backup's worker thread when a run starts.
        /// </summary>
        internal static event OnDownloadStart DownloadStart;

        /// <summary>
        /// Named logger that receives exceptions caught in runBackup.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger("ErrorWarning");
        /// <summary>
        /// The key is the 32-byte SHA-256 hash of the UTF-8 product name, so AES runs with a
        /// 256-bit key; it is computed once per process and used for every stored password.
        /// </summary>
        private static readonly byte[] m_key = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes(Constants.PRODUCTNAME));
        /// <summary>
        /// The IV is the 16-byte MD5 hash of the same text, which matches AES's 16-byte block size.
        /// </summary>
        private static readonly byte[] m_iv = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(Constants.PRODUCTNAME));

        /// <summary>
        /// Each instance has its own data access object; the screens create a new
        /// BusinessAccessLayer for each action.
        /// </summary>
        private DataAccessManager m_objDAM = new DataAccessManager();

        // The run this instance carries out.
        private ExportManager m_objExport;
        /// <summary>
        /// The run's PROFILE row, read with SELECT *; its PASSWORD stays encrypted until runBackup
        /// decrypts it for the sign-in.
        /// </summary>
        private DataRow m_profile;
        /// <summary>
        /// FULL, RANGE or INCREMENTAL; passed to BackupEmail and ExportManager and stored in
        /// LOGHISTORY so a resume uses the same type.
        /// </summary>
        private string m_backupType;
        private string m_format;
        private DateTime m_fromDate;
        private DateTime m_toDate;
        /// <summary>
        /// Timestamp name of the run's folder; a resume reuses the stored value so the rest of the
        /// mails go into the same run.
        /// </summary>
        private string m_runFolder;
        /// <summary>
        /// Path of the PST file; saveEMLToPST hands back a name that replaces this one for later
        /// mails.
        /// </summary>
        private string m_pstFileName;
        /// <summary>
        /// False for startBackup, true for resumeBackup; passed to createPST and SaveEML.
        /// </summary>
        private bool m_isResume;
        /// <summary>
        /// Folders finished in this run or, on a resume, in earlier attempts; kept in LOGHISTORY as
        /// a comma list.
        /// </summary>
        private List<string> m_completedFolders = new List<string>();
        /// <summary>
        /// Folders begun in this run only; runBackup compares them against m_completedFolders.
        /// </summary>
        private List<string> m_startedFolders = new List<string>();

        #region Profiles

        internal DataTable getProfiles()
        {
            // Sorted by name for the profile list; PASSWORD comes back encrypted and ENABLESSL as
            // the text True or False.
            return m_objDAM.getDataTable("SELECT PROFILEID, PROFILENAME, USERNAME, PASSWORD, DESTINATIONFOLDER, ENABLESSL FROM PROFILE ORDER BY PROFILENAME");
        }

        internal int getProfileCount()
        {
            // Loads the whole profile table just to count it; used for the demo profile limit.
            return getProfiles().Rows.Count;
        }

        /// <summary>
        /// Whether another profile (not f_profileID) has this name, ignoring case.
        /// </summary>
        internal bool isProfileExist(string f_profileName, int f_profileID)
        {
            // Passing the id of the profile being edited lets it keep its own name; a new profile
            // passes 0, so with a profile named work already present, Work is rejected.
            return m_objDAM.getDataTable("SELECT PROFILEID FROM PROFILE WHERE LOWER(PROFILENAME) = LOWER(@p0) AND PROFILEID <> @p1", f_profileName, f_profileID).Rows.Count > 0;
        }

        internal int createProfile(string f_profileName, string f_userName, string f_password, string f_destinationFolder, bool f_enableSSL)
        {
            string[] columns = { "PROFILENAME", "USERNAME", "PASSWORD", "DESTINATIONFOLDER", "ENABLESSL" };
            // ENABLESSL is stored as the bool's text, True or False, which runBackup compares with
            // True; CreateProfile takes the return value as the new profile's id.
            return m_objDAM.insertRow("PROFILE", columns, new object[] { f_profileName, f_userName, encryptPassword(f_password), f_destinationFolder, f_enableSSL.ToString() });
        }

        internal void updateProfile(int f_profileID, string f_profileName, string f_password, string f_destinationFolder, bool f_enableSSL)
        {
            // USERNAME is not among the columns, so a profile keeps the mail id it was created
            // with; the password is encrypted again from the plain text.
            m_objDAM.executeNonQuery("UPDATE PROFILE SET PROFILENAME = @p0, PASSWORD = @p1, DESTINATIONFOLDER = @p2, ENABLESSL = @p3 WHERE PROFILEID = @p4",
                f_profileName, encryptPassword(f_password), f_destinationFolder, f_enableSSL.ToString(), f_profileID);
        }

        internal void deleteProfile(int f_profileID)
        {
            // Only the PROFILE row is removed; the profile's LOGHISTORY rows stay, and the inner
            // join in getHistory leaves them out.
            m_objDAM.executeNonQuery("DELETE FROM PROFILE WHERE PROFILEID = @p0", f_profileID);
        }

        internal string encryptPassword(string f_password)
        {
            // Aes.Create defaults to CBC with PKCS7 padding, so the output is a whole number of
            // 16-byte blocks: a 5-byte password gives 16 bytes, which is 24 Base64 characters.
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(m_key, m_iv))
            {
                byte[] plain = Encoding.UTF8.GetBytes(f_password);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        internal string decryptPassword(string f_password)
        {
            // Reverses encryptPassword with the same key and IV; text that is not Base64 throws
            // FormatException, and Base64 that encryptPassword did not produce usually throws
            // CryptographicException.
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(m_key, m_iv))
            {
                byte[] cipher = Convert.FromBase64String(f_password);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        #endregion

        #region Backup

        internal DataTable getHistory()
        {
            // Ordered by descending id, so the most recently inserted run comes first.
            return m_objDAM.getDataTable("SELECT H.LOGHISTORYID, P.PROFILENAME, H.BACKUPTYPE, H.FORMAT, H.STARTTIME, H.STOPTIME, H.STATUS, H.MAILSAVEDCOUNT, H.ERRORCOUNT, H.BACKUPLOCATION FROM LOGHISTORY H JOIN PROFILE P ON P.PROFILEID = H.PROFILEID ORDER BY H.LOGHISTORYID DESC");
        }

        /// <summary>
        /// Starts a backup of the profile on a worker thread. INCREMENTAL runs from the start of
        /// the profile's last completed FULL or INCREMENTAL backup up to and including today.
        /// </summary>
        internal void startBackup(int f_profileID, string f_backupType, DateTime f_fromDate, DateTime f_toDate, string f_format)
        {
            // Rows[0] throws IndexOutOfRangeException when no profile has this id.
            m_profile = m_objDAM.getDataTable("SELECT * FROM PROFILE WHERE PROFILEID = @p0", f_profileID).Rows[0];
            if (f_backupType == "INCREMENTAL")
            {
                // Takes the latest start of a completed FULL or INCREMENTAL run, leaving RANGE
                // runs out; with no such run the result is DBNull.
                object lastStart = m_objDAM.getDataTable("SELECT MAX(STARTTIME) FROM LOGHISTORY WHERE PROFILEID = @p0 AND STATUS = 'Completed' AND BACKUPTYPE <> 'RANGE'", f_profileID).Rows[0][0];
                // .Date drops the time, so the range starts at midnight of that run's day and
                // mails from that day are read again; with no earlier run everything since 1900 is
                // taken.
                f_fromDate = lastStart == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(lastStart).Date;
                // The dates chosen on the screen are replaced for this type.
                f_toDate = DateTime.Today.AddDays(1);
            }
            m_backupType = f_backupType;
            m_format = f_format;
            m_fromDate = f_fromDate;
            m_toDate = f_toDate;
            m_runFolder = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
            string location = Path.Combine(Path.Combine(Path.Combine(m_profile["DESTINATIONFOLDER"].ToString(), "Profile"), m_profile["USERNAME"].ToString()), m_runFolder);
            // The PST file has the run folder's name plus .pst and sits beside it.
            m_pstFileName = location + ".pst";

            string[] columns = { "PROFILEID", "BACKUPTYPE", "FORMAT", "FROMDATE", "TODATE", "STARTTIME", "STATUS", "MAILSAVEDCOUNT", "ERRORCOUNT", "RUNFOLDER", "BACKUPLOCATION" };
            // The row is written with status Running and zero counts before the thread starts;
            // BACKUPLOCATION is the PST file for PST and the run folder for EML, and the new id
            // becomes the run's LOGHISTORYID.
            int logHistoryID = m_objDAM.insertRow("LOGHISTORY", columns, new object[] { f_profileID, f_backupType, f_format, f_fromDate, f_toDate, DateTime.Now, "Running", 0, 0, m_runFolder, f_format == "PST" ? m_pstFileName : location });
            startThread(logHistoryID, 0, 0);
        }

        /// <summary>
        /// Resumes an interrupted backup into the same run: completed folders are skipped and the
        /// folders in progress start after the mails already logged.
        /// </summary>
        internal void resumeBackup(int f_logHistoryID)
        {
            // Both rows are read by id; a missing row makes Rows[0] throw before any field is set.
            DataRow history = m_objDAM.getDataTable("SELECT * FROM LOGHISTORY WHERE LOGHISTORYID = @p0", f_logHistoryID).Rows[0];
            m_profile = m_objDAM.getDataTable("SELECT * FROM PROFILE WHERE PROFILEID = @p0", history["PROFILEID"]).Rows[0];
            m_backupType = history["BACKUPTYPE"].ToString();
            m_format = history["FORMAT"].ToString();
            m_fromDate = Convert.ToDateTime(history["FROMDATE"]);
            m_toDate = Convert.ToDateTime(history["TODATE"]);
            m_runFolder = history["RUNFOLDER"].ToString();
            // For an EML run this holds the run folder, and only the PST code paths read
            // m_pstFileName.
            m_pstFileName = history["BACKUPLOCATION"].ToString();
            m_isResume = true;
            if (history["COMPLETEDFOLDERS"] != DBNull.Value)
            {
                // The comma list that onFolderRead persisted; these folders are skipped and also
                // count as completed in runBackup's final check.
                m_completedFolders.AddRange(history["COMPLETEDFOLDERS"].ToString().Split(','));
            }
            m_objDAM.executeNonQuery("UPDATE LOGHISTORY SET STATUS = 'Running' WHERE LOGHISTORYID = @p0", f_logHistoryID);
            // The counts carry on from the stored totals, so MAILSAVEDCOUNT after a resume
            // includes mails from earlier attempts, and the demo limit in onMailRead counts them
            // too.
            startThread(f_logHistoryID, Convert.ToInt32(history["MAILSAVEDCOUNT"]), Convert.ToInt32(history["ERRORCOUNT"]));
        }

        private void startThread(int f_logHistoryID, int f_mailSavedCount, int f_errorCount)
        {
            // The shared state is reset here, before the thread starts, so no value from an
            // earlier run carries into this run's display.
            ObjectHolder.LOGHISTORYID = f_logHistoryID;
            ObjectHolder.PROFILEID = Convert.ToInt32(m_profile["PROFILEID"]);
            ObjectHolder.PROFILENAME = m_profile["PROFILENAME"].ToString();
            ObjectHolder.MAILSAVEDCOUNT = f_mailSavedCount;
            ObjectHolder.ERRORCOUNT = f_errorCount;
            ObjectHolder.ISLOGINFAILED = false;
            ObjectHolder.ISDEMOLIMIT = false;
            ObjectHolder.ISINTERRUPTED = false;
            // Read back from the row, so start and resume both publish the stored location.
            ObjectHolder.BACKUPLOCATION = m_objDAM.getDataTable("SELECT BACKUPLOCATION FROM LOGHISTORY WHERE LOGHISTORYID = @p0", f_logHistoryID).Rows[0][0].ToString();
            ObjectHolder.CURRENTFOLDER = "";
            ObjectHolder.STATUSMESSAGE = Constants.CONNECTING;
            ObjectHolder.PERCENT = 0;
            // BackupProgress treats false as the run having ended.
            ObjectHolder.ISBACKUPRUNNING = true;
            // Other calls in this file pass true to ask a running download to stop; false is
            // passed here before the new thread starts.
            BackupEmail.stopDownloading(false);

            Thread worker = new Thread(new ThreadStart(this.runBackup));
            // A background thread does not keep the process alive once the application's
            // foreground threads end.
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        /// Body of the worker thread: it prepares the export target and BackupEmail, blocks in
        /// Start or StartResume, and records the outcome in finally, even after an exception.
        /// </summary>
        private void runBackup()
        {
            bool result = false;
            try
            {
                if (DownloadStart != null)
                {
                    DownloadStart();
                }
                // A new ExportManager for each run, used by the mail and empty-folder handlers.
                m_objExport = new ExportManager();
                if (m_format == "PST")
                {
                    // The parent of the .pst path may not exist yet; CreateDirectory does nothing
                    // if it already does.
                    Directory.CreateDirectory(Path.GetDirectoryName(m_pstFileName));
                    m_objExport.createPST(m_pstFileName, m_isResume);
                }

                // Port 993 is the IMAP-over-SSL port; SSL is on only when the stored text is
                // exactly True.
                BackupEmail objBackup = new BackupEmail(m_profile["USERNAME"].ToString(), decryptPassword(m_profile["PASSWORD"].ToString()), 993, m_profile["ENABLESSL"].ToString() == "True", true, m_profile["DESTINATIONFOLDER"].ToString());
                // Handlers must be attached before Start or StartResume, since those calls return
                // only when the download ends.
                objBackup.OnLoginSuccessEvent += new BackupEmail.OnLoginSuccessEventHandler(this.onLoginSuccess);
                objBackup.OnLoginFailureEvent += new BackupEmail.OnLoginFailureEventHandler(this.onLoginFailure);
                objBackup.OnProgressEvent += new BackupEmail.OnProgressEventHandler(this.onProgress);
                objBackup.OnFolderReadEvent += new BackupEmail.OnFolderReadEventHandler(this.onFolderRead);
                objBackup.OnMailReadEvent += new BackupEmail.OnMailReadEventHandler(this.onMailRead);
                objBackup.OnEmptyFolderReadEvent += new BackupEmail.OnEmptyFolderReadEventHandler(this.onEmptyFolderRead);

                if (m_isResume)
                {
                    // Completed folders are passed as the same comma list stored in LOGHISTORY,
                    // and folders in progress as a table of mail counts.
                    result = objBackup.StartResume(m_fromDate, m_toDate, true, m_runFolder, Constants.DOWNLOADGROUPCOUNT, m_backupType, getInProgressFolders(), string.Join(",", m_completedFolders.ToArray()));
                }
                else
                {
                    result = objBackup.Start(m_fromDate, m_toDate, true, m_runFolder, Constants.DOWNLOADGROUPCOUNT, m_backupType);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and result stays false, so the run is
                // recorded as Interrupted.
                m_log.Error("runBackup", ex);
            }
            finally
            {
                // A stop inside the last folder still lets Start return true, so the run is
                // complete only when every folder it began was also completed.
                bool isCompleted = result && m_startedFolders.TrueForAll(new Predicate<string>(m_completedFolders.Contains));
                // For example, if Inbox and Sent were started but only Inbox completed, the run is
                // interrupted even when result is true; if no folder was started, result alone
                // decides.
                ObjectHolder.ISINTERRUPTED = !isCompleted;
                updateLogHistory(DateTime.Now, isCompleted);
                // This is cleared last because BackupProgress hands on to the report as soon as it
                // sees the run stopped, and by then the flag and the history row must be final.
                ObjectHolder.ISBACKUPRUNNING = false;
            }
        }

        /// <summary>
        /// Folders with logged mails that are not completed, with the number of mails logged.
        /// </summary>
        private Hashtable getInProgressFolders()
        {
            // Example: Inbox with 40 LOGDETAIL rows and not completed gives Inbox → 40; rows whose
            // status was changed to an error are counted too.
            Hashtable folders = new Hashtable();
            // Uses ObjectHolder.LOGHISTORYID, which startThread set before the worker began.
            foreach (DataRow row in m_objDAM.getDataTable("SELECT FOLDERNAME, COUNT(*) FROM LOGDETAIL WHERE LOGHISTORYID = @p0 GROUP BY FOLDERNAME", ObjectHolder.LOGHISTORYID).Rows)
            {
                if (!m_completedFolders.Contains(row[0].ToString()))
                {
                    folders[row[0].ToString()] = Convert.ToInt32(row[1]);
                }
            }
            return folders;
        }

        private void onLoginSuccess(object sender, OnLoginSuccessEventArgs e)
        {
            ObjectHolder.STATUSMESSAGE = Constants.DOWNLOAD_MAIL_STATUS_MSG;
        }

        private void onLoginFailure(object sender, OnLoginFailureEventArgs e)
        {
            // BackupProgress sees this flag on its next poll and raises LoginFailedEvent once.
            ObjectHolder.ISLOGINFAILED = true;
            ObjectHolder.STATUSMESSAGE = Constants.LOGIN_FAILURE_STATUS_MSG;
        }

        private void onProgress(object sender, OnProgressEventArgs e)
        {
            // Stored as reported; BackupProgress clamps it to 0–100.
            ObjectHolder.PERCENT = e.Percent;
        }

        private void onFolderRead(object sender, OnFolderReadEventArgs e)
        {
            ObjectHolder.CURRENTFOLDER = e.FolderName;
            // A Completed message marks the end of the folder; any other event with a folder name
            // marks its start.
            if (e.Message == "Completed")
            {
                m_completedFolders.Add(e.FolderName);
                // Persisted at once, so an interruption leaves the list behind for resumeBackup.
                m_objDAM.executeNonQuery("UPDATE LOGHISTORY SET COMPLETEDFOLDERS = @p0 WHERE LOGHISTORYID = @p1", string.Join(",", m_completedFolders.ToArray()), ObjectHolder.LOGHISTORYID);
            }
            else if (e.FolderName != null)
            {
                // A folder may be added more than once, which does not change the TrueForAll check
                // in runBackup.
                m_startedFolders.Add(e.FolderName);
            }
        }

        private void onMailRead(object sender, OnMailReadEventArgs e)
        {
            // Checked before logging: with a limit of 50, once 50 mails have been saved, the next
            // mail read is neither logged nor saved and a stop is requested.
            if (!Util.IsFullVersion() && ObjectHolder.MAILSAVEDCOUNT >= Constants.DEMOMAILCOUNT)
            {
                ObjectHolder.ISDEMOLIMIT = true;
                ObjectHolder.STATUSMESSAGE = Constants.MSGDEMOMAIL + Constants.DEMOMAILCOUNT + " mails.";
                BackupEmail.stopDownloading(true);
                return;
            }
            ObjectHolder.CURRENTFOLDER = e.FolderName;
            string[] columns = { "LOGHISTORYID", "FOLDERNAME", "SUBJECT", "[STATUS]" };
            // The row is inserted as Downloaded first so its id exists for the export and for any
            // error detail; its status is changed below if needed.
            int logID = m_objDAM.insertRow("LOGDETAIL", columns, new object[] { ObjectHolder.LOGHISTORYID, e.FolderName, e.EmailCLS == null ? "" : e.EmailCLS.Subject, "Downloaded" });

            // A mail that came with a message is treated as failed even if the mail object is
            // present.
            if (e.EmailCLS == null || e.Message != null)
            {
                // The mail could not be downloaded.
                m_objDAM.updateLogDetail(new string[] { "[STATUS]" }, new string[] { "Error(Downloading)" }, logID);
                m_objDAM.InsertErrorDetail(new string[] { "LOGID", "ERRORTYPE", "ERRORTEXT" }, new string[] { logID.ToString(), "Error(Downloading)", e.Message }, true);
                // Errors raise ERRORCOUNT only; MAILSAVEDCOUNT is left unchanged.
                ObjectHolder.ERRORCOUNT++;
                return;
            }

            bool isSaved;
            if (m_format == "PST")
            {
                // The current PST path goes in, and the returned name replaces m_pstFileName for
                // the next mail.
                isSaved = m_objExport.saveEMLToPST(e.EmailCLS, e.FolderName, logID, m_pstFileName, out m_pstFileName);
            }
            else
            {
                string finalPath;
                // The final path is not used here.
                isSaved = m_objExport.SaveEML(e.EmailCLS, 0, null, e.FolderName, logID, m_profile["DESTINATIONFOLDER"].ToString(), m_profile["USERNAME"].ToString(), m_backupType, m_runFolder, m_isResume, out finalPath);
            }
            // A save that returns false counts neither as saved nor as an error.
            if (isSaved)
            {
                ObjectHolder.MAILSAVEDCOUNT++;
            }
        }

        private void onEmptyFolderRead(object sender, OnEmptyFolderReadEventArgs e)
        {
            if (m_format == "PST")
            {
                // No mail and log id 0 are passed, so the folder still reaches the export even
                // though it holds no mail.
                m_objExport.saveEMLToPST(null, e.FolderName, 0, m_pstFileName, out m_pstFileName);
            }
            else
            {
                m_objExport.SaveEmptyFolder(e.FolderName, 0, m_profile["DESTINATIONFOLDER"].ToString(), m_profile["USERNAME"].ToString(), m_backupType, m_runFolder);
            }
        }

        private void updateLogHistory(DateTime f_stopTime, bool f_isCompleted)
        {
            // The counts come from ObjectHolder, so they include totals carried over by a resume.
            m_objDAM.executeNonQuery("UPDATE LOGHISTORY SET STOPTIME = @p0, STATUS = @p1, MAILSAVEDCOUNT = @p2, ERRORCOUNT = @p3 WHERE LOGHISTORYID = @p4",
                f_stopTime, f_isCompleted ? "Completed" : "Interrupted", ObjectHolder.MAILSAVEDCOUNT, ObjectHolder.ERRORCOUNT, ObjectHolder.LOGHISTORYID);
        }

        /// <summary>
        /// Records the stop of a running backup when the main window closes, and stops it.
        /// </summary>
        internal void updateLogHistoryOnFrmClosing(DateTime f_stopTime, int f_mailSavedCount, bool f_isCompleted)
        {
            // Nothing is written when no run is active, so closing the window after a run has
            // ended keeps its recorded status.
            if (!ObjectHolder.ISBACKUPRUNNING)
            {
                return;
            }
            BackupEmail.stopDownloading(true);
            // The caller's count replaces the shared one before the row is written.
            ObjectHolder.MAILSAVEDCOUNT = f_mailSavedCount;
            updateLogHistory(f_stopTime, f_isCompleted);
        }

        #endregion
    }
}
