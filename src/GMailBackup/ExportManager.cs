/*
 * Writes downloaded messages to disk, either as .eml files in a directory tree or as items in an
 * Outlook PST store through Redemption, and records each message's outcome through
 * DataAccessManager. For .eml output, folder names and subjects are cleaned of special characters,
 * each '/'-separated folder segment is cut to 20 characters plus '~', and directories are built
 * under activeDir/Profile/account/run. For PST output, createPST must run first: it opens or
 * creates the store and keeps the session, store and root folder in fields. saveEMLToPST then
 * reads those fields, builds folders through findFolder, and moves on to a numbered PST file once
 * the current one reaches 20 GiB. Success and failure are recorded by updateLog and
 * updateErrorLog, and other exceptions are logged with log4net.
 */
namespace GMailBackup
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using log4net;
    using GMailBackup.Common;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using Redemption;

    /// <summary>
    /// Instances carry state between calls: the PST session fields, the split counter and scratch
    /// path fields, so one instance should be used for a whole export run.
    /// </summary>
    internal class ExportManager
    {
        /// <summary>
        /// Created per instance; updateLog and updateErrorLog use it to write message status and
        /// error rows.
        /// </summary>
        private DataAccessManager m_objDAM;
        /// <summary>
        /// Shared by every instance; the static constructor creates it as the logger registered for
        /// the Program type.
        /// </summary>
        protected static readonly log4net.ILog m_log;
        internal delegate void OnDisplayProgress();
        internal static event OnDisplayProgress DisplayProgress;

        /// <summary>
        /// Scratch values that SaveEmptyFolder, SaveEML and generateTempEMLPath overwrite, so they
        /// only hold meaning during one call.
        /// </summary>
        string newFileName;
        string newPath;

        static ExportManager()
        {
            m_log = log4net.LogManager.GetLogger(typeof(Program));
        }

        public ExportManager()
        {
            m_objDAM = new DataAccessManager();
        }

        /// <summary>
        /// Create the backup directory for a folder without messages
        /// </summary>
        public void SaveEmptyFolder(string fname, int intYr, string activeDir, string accountName, string backupType, string downloadStartTimeFolderName)
        {
            // The characters replaced here are the same set SaveEML uses for folder names; '/' is
            // kept because it separates nested folder levels.
            fname = fname.Replace("@", "_");
            fname = fname.Replace("&", "_");
            fname = fname.Replace(":", "_");
            fname = fname.Replace("*", "_");
            fname = fname.Replace("?", "_");
            fname = fname.Replace("<", "_");
            fname = fname.Replace(">", "_");
            fname = fname.Replace("|", "_");
            fname = fname.Replace("'", "_");
            fname = fname.Replace("\n", "_");
            fname = fname.Replace("\t", "_");
            fname = fname.Replace(";", "_");
            fname = fname.Replace("\\", "_");
            fname = fname.Replace("\"", "_");
            // Removes double spaces, it does not collapse them: "A  B" becomes "AB", and "A   B"
            // (three spaces) becomes "A B".
            fname = fname.Replace("  ", string.Empty);

            string fullFolderName = fname;

            // Each '/' segment becomes one directory level when the result is combined into the
            // path, so segments are shortened separately.
            string[] folderNames = fullFolderName.Split('/');
            int folders = folderNames.Length;
            if (folders > 1)
            {
                int index = 0;

                foreach (string singleFolderName in folderNames)
                {
                    try
                    {
                        int lengthCheck = singleFolderName.Length;
                        // A segment of 22 characters such as "VeryLongFolderNameHere" becomes
                        // "VeryLongFolderNameHe~", 21 characters.
                        if (lengthCheck > 20)
                        {
                            try
                            {
                                folderNames[index] = singleFolderName.Substring(0, 20);
                                folderNames[index] = folderNames[index] + "~";
                            }
                            catch (Exception) { }
                        }
                        index++;
                    }
                    catch (Exception ex)
                    {
                        logException("foreach (string singleFolderName in folderNames)", ex);
                    }
                }
                StringBuilder sb = new StringBuilder();
                foreach (string singleFolderName in folderNames)
                {
                    sb.Append(singleFolderName);
                    sb.Append('/');
                }
                // Drops the trailing '/' appended after the last segment; the builder is never
                // empty here because there are at least two segments.
                sb.Remove(sb.Length - 1, 1);
                fname = sb.ToString();
            }
            else
            {
                if (fname.Length > 20)
                {
                    try
                    {
                        fname = fname.Substring(0, 20) + "~";
                    }
                    catch (Exception ex)
                    {
                        logException("fname.Length > 20", ex);
                    }
                }
            }

            // Only these exact blank strings are replaced, so the directory still gets a name when
            // cleaning leaves nothing usable.
            if (fname == "" || fname == " " || fname == "  " || fname == "     ")
            {
                fname = "No Folder Name";
            }

            try
            {
                // Builds the same activeDir/Profile/account/run layout as SaveEML; CreateDirectory
                // also creates missing parents and does nothing for a directory that exists.
                newPath = System.IO.Path.Combine(activeDir, "Profile");
                System.IO.Directory.CreateDirectory(newPath);

                newFileName = accountName;
                newPath = System.IO.Path.Combine(newPath, newFileName);
                System.IO.Directory.CreateDirectory(newPath);

                newFileName = downloadStartTimeFolderName;
                newPath = System.IO.Path.Combine(newPath, newFileName);
                System.IO.Directory.CreateDirectory(newPath);

                newFileName = fname;
                newPath = System.IO.Path.Combine(newPath, newFileName);
                System.IO.Directory.CreateDirectory(newPath);

            }
            catch (Exception ex)
            {
                logException("SaveEmptyFolder", ex);
            }
        }

        /// <summary>
        /// Save EML at specific location
        /// </summary>
        internal bool SaveEML(Chilkat.Email email, int Year, string Path, string folderName, int f_logID, string activeDir, string accountName, string backupType, string downloadStartTimeFolderName, bool ISRESUME, out string finalPath)
        {
            // finalPath stays null if anything fails before the folder directory is known; the
            // method reports failure only through the returned bool and the log rows.
            finalPath = null;
            bool isSaved = false;
            try
            {
                email.GetMime();
                Year = email.EmailDate.Year;
                Path = System.IO.Path.Combine(activeDir, "Profile");
                System.IO.Directory.CreateDirectory(Path);

                newFileName = accountName;
                Path = System.IO.Path.Combine(Path, newFileName);
                System.IO.Directory.CreateDirectory(Path);

                newFileName = downloadStartTimeFolderName;
                Path = System.IO.Path.Combine(Path, newFileName);

                // On resume, the run folder is expected to exist already. The folder-level
                // CreateDirectory below still runs in both cases.
                if (!ISRESUME)
                {
                    System.IO.Directory.CreateDirectory(Path);
                }

                newFileName = folderName;

                newFileName = newFileName.Replace("@", "_");
                newFileName = newFileName.Replace("&", "_");
                newFileName = newFileName.Replace(":", "_");
                newFileName = newFileName.Replace("*", "_");
                newFileName = newFileName.Replace("?", "_");
                newFileName = newFileName.Replace("<", "_");
                newFileName = newFileName.Replace(">", "_");
                newFileName = newFileName.Replace("|", "_");
                newFileName = newFileName.Replace("'", "_");
                newFileName = newFileName.Replace("\n", "_");
                newFileName = newFileName.Replace("\t", "_");
                newFileName = newFileName.Replace(";", "_");
                newFileName = newFileName.Replace("\\", "_");
                newFileName = newFileName.Replace("\"", "_");
                // Folder names go through the same cleaning and 20-character segment truncation as
                // in SaveEmptyFolder, except that blank names are not replaced here.
                newFileName = newFileName.Replace("  ", string.Empty);

                string fullFolderName = newFileName;

                string[] folderNames = fullFolderName.Split('/');
                int folders = folderNames.Length;
                if (folders > 1)
                {
                    int index = 0;
                    foreach (string singleFolderName in folderNames)
                    {
                        int lengthCheckers = singleFolderName.Length;
                        if (lengthCheckers > 20)
                        {
                            try
                            {
                                folderNames[index] = singleFolderName.Substring(0, 20);
                                folderNames[index] = folderNames[index] + "~";
                            }
                            catch (Exception) { }
                        }
                        index++;
                    }
                    StringBuilder sb = new StringBuilder();
                    foreach (string singleFolderName in folderNames)
                    {
                        sb.Append(singleFolderName);
                        sb.Append('/');
                    }
                    sb.Remove(sb.Length - 1, 1);
                    newFileName = sb.ToString();
                }
                else
                {
                    if (newFileName.Length > 20)
                    {
                        newFileName = newFileName.Substring(0, 20) + "~";
                    }
                }

                Path = System.IO.Path.Combine(Path, newFileName);
                // The caller receives the folder directory, not the file path, and it is set
                // before CreateDirectory so it is filled even if creation fails.
                finalPath = Path;
                System.IO.Directory.CreateDirectory(Path);
                // An empty subject becomes "(No Subject)"; '/' is replaced here, unlike in folder
                // names, so the subject can never create a subdirectory.
                string subject = email.Subject.ToString();

                if (subject=="")
                {
                    subject = "(No Subject)";
                }
                subject = subject.Replace("\\", "_");
                subject = subject.Replace("\"", "_");
                subject = subject.Replace("@", "_");
                subject = subject.Replace("/", "_");
                subject = subject.Replace("&", "_");
                subject = subject.Replace(":", "_");
                subject = subject.Replace("*", "_");
                subject = subject.Replace("?", "_");
                subject = subject.Replace("<", "_");
                subject = subject.Replace(">", "_");
                subject = subject.Replace("|", "_");
                subject = subject.Replace("'", "_");
                subject = subject.Replace("\n", "_");
                subject = subject.Replace("\t", "_");
                subject = subject.Replace(";", "_");
                subject = subject.Replace("  ", string.Empty);
                // A subject over 100 characters keeps its first 100 and gains '~', giving 101
                // characters before ".eml".
                if (subject.Length > 100)
                    subject = subject.Substring(0, 100) + "~";

                newFileName = subject + ".eml";

                int length = System.IO.Path.Combine(Path, newFileName).Length;
                // A path over 255 characters has its subject cut, so the path is 250 characters
                // with ".eml" kept.
                if (length > 255)
                {
                    // With a 270-character combined path, 20 characters are cut from the subject;
                    // a 101-character subject becomes 81 characters plus ".eml".
                    newFileName = subject.Substring(0, Math.Max(0, subject.Length - (length - 250))) + ".eml";
                }
                // Adds a "_0", "_1", ... suffix when a file with the same name already exists in
                // the folder.
                Path = generateFilePath(Path, newFileName);
                // The name from generateFilePath does not exist yet, so opening in append mode
                // creates a new file holding the full MIME text.
                StreamWriter sw = new StreamWriter(Path, true);
                sw.WriteLine(email.GetMime());
                sw.Close();
                // The status row is marked saved only after the file is closed; any exception
                // above skips this and is recorded by updateErrorLog instead.
                updateLog(f_logID);
                isSaved = true;
            }
            catch (Exception ex)
            {

                updateErrorLog(f_logID, ex);

            }
            return isSaved;
        }

        /// <summary>
        /// Generate File Path
        /// </summary>
        /// <param name="f_path">Path</param>
        /// <param name="f_subject">File name</param>
        /// <returns>Path String</returns>
        public string generateFilePath(string f_path, string f_subject)
        {
            string fullPath = null;

            try
            {
                // When the file does not exist the combined path is returned unchanged.
                fullPath = System.IO.Path.Combine(f_path, f_subject);

                // Suffixes 0, 1, ... are tried in order until a free name is found.
                if (File.Exists(fullPath))
                {
                    // The loop has no end condition; only finding a free name breaks out of it.
                    for (int i = 0; ; i++)
                    {
                        try
                        {
                            // For "Report.eml" already present, "Report_0.eml", "Report_1.eml" and
                            // so on are tried, and the first name not on disk is returned.
                            string newNamePart = f_subject.Replace(".eml", "");
                            newNamePart = newNamePart + "_" + i.ToString() + ".eml";

                            fullPath = System.IO.Path.Combine(f_path, newNamePart);

                            if (!File.Exists(fullPath))
                            {
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            logException("generateFilePath", ex);
                        }

                    }
                }
                
            }
            catch (Exception ex)
            {
                logException("generateFilePath:out", ex);
            }
            

            return fullPath;
        }

        /// <summary>
        /// Update Error-log Method
        /// </summary>
        /// <param name="f_logID">log ID</param>
        public void updateErrorLog(int f_logID, Exception ex)
        {
            try
            {
                // Marks the message's log row as failed before adding a separate error row with
                // the exception message and stack trace.
                string[] updateString = { "[STATUS]" };
                string[] value = { "Error(Saving)" };
                m_objDAM.updateLogDetail(updateString, value, f_logID);

                string[] colName = { "LOGID", "ERRORTYPE", "ERRORTEXT", "STACKTRACE" };
                string[] valueF = { f_logID.ToString(), "Error(Saving)", ex.Message, ex.StackTrace.ToString() };
                m_objDAM.InsertErrorDetail(colName, valueF, true);

                // ObjectHolder.ERRORCOUNT is shared state; it is raised only when both database
                // writes above succeed.
                ObjectHolder.ERRORCOUNT++;
            }
            catch (Exception ex1)
            {
                logException("updateLog", ex1);
            }
        }

        /// <summary>
        /// Update Log Method
        /// </summary>
        /// <param name="f_logID">log ID</param>
        public void updateLog(int f_logID)
        {
            try
            {
                // Sets the status column of the given log row to "SavedSuccessfully".
                string[] updateString = { "[STATUS]" };
                string[] value = { "SavedSuccessfully" };
                m_objDAM.updateLogDetail(updateString, value, f_logID);
            }
            catch (Exception ex1)
            {
                logException("updateLog", ex1);
            }
        }

        /// <summary>
        /// Set by createPST and replaced by splitNewPST; findFolder starts from m_RDOFolderDest, so
        /// these must be set before saveEMLToPST runs.
        /// </summary>
        Redemption.RDOSession m_RDOSessionForDest;
        Redemption.RDOPstStore m_RDOPstStoreDest;
        Redemption.RDOFolder m_RDOFolderDest;

        /// <summary>
        /// On resume the existing PST is reopened and its contents are kept; otherwise any file at
        /// that path is deleted and a new store is created.
        /// </summary>
        public void createPST(string f_fileName, bool ISRESUME)
        {
            if (ISRESUME)
            {
                try
                {
                    m_RDOSessionForDest = new Redemption.RDOSessionClass();
                    // Failures are only logged, which leaves the fields unset or pointing at the
                    // earlier store.
                    m_RDOPstStoreDest = m_RDOSessionForDest.LogonPstStore(f_fileName, 2);
                    m_RDOFolderDest = m_RDOPstStoreDest.IPMRootFolder;
                }
                catch (Exception ex)
                {
                    logException("createPST:ISRESUME", ex);
                }
            }
            else
            {

                m_RDOSessionForDest = new Redemption.RDOSessionClass();
                try
                {
                    FileInfo sourceFilePath = new FileInfo(f_fileName);
                    if (sourceFilePath.Exists)
                    {
                        sourceFilePath.Delete();
                    }
                    if (m_RDOSessionForDest == null)
                        return;
                    // The store is opened with ObjectHolder.PROFILENAME as its display name, and
                    // the IPM folder tree is checked before the root folder is taken.
                    m_RDOPstStoreDest = m_RDOSessionForDest.LogonPstStore(f_fileName, 1, ObjectHolder.PROFILENAME);
                    m_RDOPstStoreDest.ValidateIPMTree();
                    m_RDOFolderDest = m_RDOPstStoreDest.IPMRootFolder;
                }
                catch (Exception ex)
                {
                    logException("createPST:ISRESUME", ex);
                }
            }
        }

        /// <summary>
        /// Numbering for split PST files; it grows across calls on the same instance, so later
        /// splits do not reuse earlier names.
        /// </summary>
        int splitCount = 1;
        /// <summary>
        /// The caller must pass back NewPstFileName on the next call, since it names the store now
        /// being written after any split.
        /// </summary>
        public bool saveEMLToPST(Chilkat.Email email, string folderName, int f_logID,string pstFileName, out string NewPstFileName)
        {
            NewPstFileName = pstFileName;
            bool isSaved = false;
            try
            {
                // Each pass checks the current PST file; a write or folder lookup ends the loop,
                // while a split loops back to check the new file.
                while (true)
                {
                    FileInfo sourceFilePath = new FileInfo(NewPstFileName);
                    // Bytes are divided by 1073741824 with whole-number division, so a file of
                    // 20.9 GiB gives 20 and triggers a split, while 19.99 GiB gives 19. A missing
                    // file throws from Length and reaches the outer catch.
                    double size = sourceFilePath.Length / (1024 * 1024 * 1024);
                    if (size < 20)
                    {
                        try
                        {
                            Redemption.RDOFolder f = null;
                            if (email != null)
                            {
                                try
                                {
                                    // The temporary .eml file is written in the directory of the
                                    // running executable.
                                    string path = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                                    string strEmlPath = generateTempEMLPath(email, path);

                                    // Builds any missing folders along the '/' path and returns
                                    // the deepest one.
                                    f = findFolder(folderName);

                                    // Adds a new item to the folder's item collection, which the
                                    // Import call below fills from the temporary file.
                                    Redemption.RDOMail rdoItem = f.Items.Add(0);
                                    // The MIME text is imported from a temporary .eml file written
                                    // next to the executable, and the file is deleted after the
                                    // item is saved, or after Import or Save has thrown.
                                    try
                                    {
                                        rdoItem.Import(strEmlPath, 1024);
                                        rdoItem.Save();
                                    }
                                    finally
                                    {
                                        System.IO.File.Delete(strEmlPath);
                                    }

                                    updateLog(f_logID);
                                    isSaved = true;
                                }
                                catch (Exception ex)
                                {
                                    isSaved = false;
                                    updateErrorLog(f_logID, ex);
                                }
                            }
                            else
                            {
                                // With no message, only the folder path is built in the PST, so
                                // empty folders still appear there; isSaved stays false.
                                try
                                {
                                    if (folderName != null)
                                    {
                                        f = findFolder(folderName);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    logException("saveEMLToPST: email == null", ex);
                                }
                            }
                            break;
                        }
                        catch (Exception ex)
                        {
                            logException("saveEMLToPST", ex);
                            break;
                        }
                    }
                    else
                    {
                        try 
                        { 
                            // The last four characters of the original name are replaced, so
                            // "backup.pst" with splitCount 1 becomes "backup_1.pst", then
                            // "backup_2.pst" on the next split.
                            string newFileName = pstFileName.Remove((pstFileName.Length - 4), 4) + "_" + splitCount + ".pst"; 
                            NewPstFileName =newFileName;
                            splitCount++; 
                            // The new file is created empty, so the next pass measures it and
                            // writes the message there.
                            splitNewPST(newFileName); 
                        }
                        catch (Exception ex)
                        {
                            logException("saveEMLToPST:split", ex);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logException("saveEMLToPST", ex);
            }

            return isSaved;
        }

        public void splitNewPST(string f_fileName)
        {
            // Each split logs off the session of the previous store and starts a new RDO session.
            // The fields then point at the new store, and every later findFolder call rebuilds
            // the folder tree inside it.
            m_RDOSessionForDest.Logoff();
            m_RDOSessionForDest = new Redemption.RDOSessionClass();
            try
            {
                FileInfo sourceFilePath = new FileInfo(f_fileName);
                if (sourceFilePath.Exists)
                {
                    sourceFilePath.Delete();
                }
                if (m_RDOSessionForDest == null)
                    return;
                // The new store takes Constants.PRODUCTNAME as its display name; the Logoff call
                // above is outside the try, so its exception reaches saveEMLToPST, which logs it
                // and stops.
                m_RDOPstStoreDest = m_RDOSessionForDest.LogonPstStore(f_fileName, 1, Constants.PRODUCTNAME);
                m_RDOFolderDest = m_RDOPstStoreDest.IPMRootFolder;
            }
            catch (Exception ex)
            {
                logException("splitNewPST", ex);
            }
        }

        /// <summary>
        /// Walks a '/'-separated path from m_RDOFolderDest, creating or reusing one folder per
        /// non-empty segment, and returns the folder for the last segment handled.
        /// </summary>
        private Redemption.RDOFolder findFolder(string f_strSourceFolderPath)
        {
            Redemption.RDOFolder rdoFolder = null;
            Redemption.RDOFolder parent = null;

            string[] sourceFolderNames = null;

            sourceFolderNames = f_strSourceFolderPath.Split('/');
            parent = m_RDOFolderDest;

            string folderName = null;
            string sourceFolderName = null;
            for (int i = 0; i < sourceFolderNames.Length; i++)
            {
                try
                {
                    // Empty segments, from leading, trailing or doubled '/', are skipped without
                    // changing the current parent.
                    if (sourceFolderNames[i].Length == 0)
                        continue;

                    sourceFolderName = null;
                    folderName = sourceFolderNames[i];
                    
                    // Adding a folder that already exists throws, and the catch below then looks
                    // for the existing folder instead.
                    rdoFolder = parent.Folders.Add(folderName, 6);
                }
                catch (Exception)
                {
                    // The existing folder is matched by its decoded name, with %2F, %5C and %25
                    // turned back into '/', '\' and '%'.
                    sourceFolderName = sourceFolderNames[i].Replace("%2F", "/").Replace("%5C", @"\").Replace("%25", "%");
                    foreach (Redemption.RDOFolder child in parent.Folders)
                    {
                        // Names are compared without regard to case; the first match becomes both
                        // the new parent and the result.
                        if (child.Name.ToLower() == sourceFolderName.ToLower())
                        {
                            parent = child;
                            
                            rdoFolder = parent;
                            break;
                        }
                    }
                }
                // A null name means the add succeeded, so the new folder becomes the parent; after
                // a lookup, parent was already moved or left as it was if nothing matched.
                if (sourceFolderName == null)
                {
                    parent = rdoFolder;
                }
            }

            return rdoFolder;
        }

        /// <summary>
        /// Writes the message's MIME text to a new GUID-named .eml file under Path and returns its
        /// full path, or null if the path could not be built.
        /// </summary>
        internal string generateTempEMLPath(Chilkat.Email email, string Path)
        {
            string fullPath = null;

            try
            {

                // A new GUID makes a name clash unlikely, and generateFilePath still adds a number
                // suffix if the file exists.
                newFileName = Guid.NewGuid().ToString() + ".eml";
                fullPath = generateFilePath(Path, newFileName);

                StreamWriter sw = new StreamWriter(fullPath, true);
                sw.WriteLine(email.GetMime());
                sw.Close();
                
            }
            catch (Exception ex)
            {
                logException("generateTempEMLPath", ex);
            }
                return fullPath;
            }

        /// <summary>
        /// Log Exception
        /// </summary>
        /// <param name="methodName">method Name</param>
        /// <param name="ex">Exception</param>
        public void logException(string methodName, Exception ex)
        {
            // Writes the method name, message and stack trace as three separate error entries.
            m_log.Error("Method Name:" + methodName + Environment.NewLine);
            m_log.Error("Message:" + ex.Message + Environment.NewLine);
            m_log.Error("Stack Trace:" + ex.StackTrace);
        }
    }
}
