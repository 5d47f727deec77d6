/*
 * Backs up a mail account over IMAP with the Chilkat library and reports each step through events.
 * Start, or StartResume for an interrupted run, connects and logs in through ConnectToImapServer,
 * lists the mailboxes, builds an IMAP search from the date range, and hands each folder's matches
 * to IterateHeaders or to IterateMails. IterateMails fetches full messages in groups, rebuilds the
 * session after fetch failures and raises OnMailReadEvent once per message. generateEMLPath and
 * SaveEmptyFolder build a Profile directory tree under the active directory, and generateEMLPath
 * writes messages into it. The folder name, paths, percentages and a static stop flag live in
 * fields that these methods read and overwrite in turn, so two runs on one instance at the same
 * time would overwrite each other's values.
 */
using System;
using System.Collections;
using System.Linq;
using System.IO;
using System.Threading;
using GMailBackupLib.EmailBackupItems;
using GMailBackupLib.Events;
using System.Windows.Forms;
using System.Configuration;
using Chilkat;


namespace GMailBackupLib {
    /// <summary>
    /// Holds one account's credentials and port and drives a whole backup. LogIn, Start and
    /// StartResume each open their own Imap session and disconnect it in a finally block. The other
    /// methods work on the session they are given.
    /// </summary>
    public class BackupEmail
    {
       
        #region events

        /// <summary>
        /// Each event has its own delegate type taking the sender and its own args class. Every
        /// raise in this class is guarded by a null check, so an event with no subscribers is
        /// skipped. Handlers run synchronously on the thread doing the backup.
        /// </summary>
        public delegate void OnLoginSuccessEventHandler(object sender, OnLoginSuccessEventArgs ee);
        public delegate void OnLoginFailureEventHandler(object sender, OnLoginFailureEventArgs ee);
        public delegate void ConnectionSuccessEventHandler(object sender, ConnectionSuccessEventArgs ee);
        public delegate void ConnectionFailureEventHandler(object sender, ConnectionFailureEventArgs ee);
        public delegate void OnFolderReadEventHandler(object sender, OnFolderReadEventArgs ee);
        public delegate void OnEmptyFolderReadEventHandler(object sender, OnEmptyFolderReadEventArgs ee);
        public delegate void OnMailReadEventHandler(object sender, OnMailReadEventArgs ee);
        public delegate void OnMailDownloadErrorEventHandler(object sender, OnMailDownloadErrorEventArgs ee);
        public delegate void OnProgressEventHandler(object sender, OnProgressEventArgs ee);
        public delegate void OnMailboxReadEventHandler(object sender, OnMailboxReadEventArgs ee);

        public event OnLoginSuccessEventHandler OnLoginSuccessEvent;
        public event OnLoginFailureEventHandler OnLoginFailureEvent;
        public event ConnectionSuccessEventHandler ConnectionSuccessEvent;
        public event ConnectionFailureEventHandler ConnectionFailureEvent;
        public event OnFolderReadEventHandler OnFolderReadEvent;
        public event OnEmptyFolderReadEventHandler OnEmptyFolderReadEvent;
        /// <summary>
        /// Raised once per message by IterateMails. It carries the full email, or the header-only
        /// email plus error text when the full one failed, or a null email with "NetworkInterrupt"
        /// when a group could not be fetched.
        /// </summary>
        public event OnMailReadEventHandler OnMailReadEvent;
        public event OnMailDownloadErrorEventHandler OnMailDownloadErrorEvent;
        public event OnProgressEventHandler OnProgressEvent;
        public event OnMailboxReadEventHandler OnMailboxReadEvent;
        #endregion events

        /// <summary>
        /// Static logger named ErrorWarning, shared by every instance and configured through
        /// XmlConfigurator in the constructor.
        /// </summary>
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("ErrorWarning");
        /// <summary>
        /// Status text passed in folder and progress events. Only IterateHeaders sets it, to
        /// "Downloading.", so it is null until that runs.
        /// </summary>
        String Message;

        #region Private_Data_Member
        String m_UserName;
        String m_Password;
        String m_ErrorMessage;
        string m_activeDir;
        /// <summary>
        /// Directory of the last folder prepared by SaveEmptyFolder. That method is its only
        /// writer, so it stays null until SaveEmptyFolder runs. Start and StartResume pass it to
        /// getAllFolders as the listing reference and in every event.
        /// </summary>
        string newPath;
        /// <summary>
        /// Scratch value for each path segment while directories are built; SaveEmptyFolder and
        /// generateEMLPath both overwrite it.
        /// </summary>
        string newFileName;
        /// <summary>
        /// Mailbox being processed. After every reconnect, IterateMails reselects this field rather
        /// than its fName argument, so it must name the folder being iterated.
        /// </summary>
        string FolderName;
        bool m_sslBool;
        bool m_HeaderAndBody;
        /// <summary>
        /// Static, so every instance and thread shares it. stopDownloading sets it, and
        /// IterateMails sets it after repeated fetch failures. Only stopDownloading can set it back
        /// to false.
        /// </summary>
        private static bool m_stopDownLoading = false;
        private int m_PortNumber;
        int totalParts;
        /// <summary>
        /// Set only by IterateHeaders (100 / totalParts) and SaveEmptyFolder (100). Full-message
        /// runs pass on whatever value was last set, which is 0 at first.
        /// </summary>
        int PercentageFolder;
        /// <summary>
        /// Share of mailboxes reached, set per folder as 100 * (i + 1) / count. With 8 mailboxes
        /// the third gives 300 / 8 = 37 by integer division.
        /// </summary>
        int PercentageWhole;
        int intYear;
        /// <summary>
        /// Count from the last subfolder listing. An event raised before a folder's own listing
        /// carries the previous folder's value.
        /// </summary>
        int subfolderCount;
        /// <summary>
        /// Set by Start and StartResume and used as the directory level between user name and
        /// folder, so the messages of one run land under one directory.
        /// </summary>
        string m_downloadStartTimeFactor;
        #endregion Private_Data_Member

        #region Public_Property_Member
        /// <summary>
        /// Holds the Chilkat LastErrorText of the last failed connect or login. LogIn, Start and
        /// StartResume reset it to null before connecting.
        /// </summary>
        internal string LastErrorMessage
        {
            get
            {
                return m_ErrorMessage;
            }
            set
            {
                m_ErrorMessage = value;

            }
        }
        #endregion Public_Property_Member

        #region Constructor

        /// <summary>
        /// Only stores the account settings and configures logging; no connection is made until
        /// LogIn, Start or StartResume.
        /// </summary>
        public BackupEmail(string userName, string password, int port, bool ssl, bool headerAndBody, string activeDir)
        {
            // Read Configuration file & configure log
            log4net.Config.XmlConfigurator.Configure();
            m_UserName = userName;  // set email
            m_Password = password;  // set password
            m_PortNumber = port;    // set port Number
            m_sslBool = ssl;        // set sslbool 
            m_HeaderAndBody = headerAndBody;
            m_activeDir = activeDir; //set active directory

            m_objLogFile.Error("Initialized");

        }
        #endregion Constructor

        #region UnRead Count
        /// <summary>
        /// Builds an unconnected Imap with the stored port and SSL on and hands it back through the
        /// out parameter. The caller connects it through ConnectToImapServer.
        /// </summary>
        private bool CreateImapClient(out Chilkat.Imap p_objClient)
        {
            bool bReturn = false;
            p_objClient = null;

            try
            {
                p_objClient = new Chilkat.Imap();
                p_objClient.Port = m_PortNumber;
                // SSL is turned on here, and ConnectToImapServer turns it on again before
                // connecting.
                p_objClient.Ssl = true;

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("CreateImapClient", ex);
            }

            return (bReturn);
        }

        /// <summary>
        /// Checks the credentials only: it connects and logs in, and then the finally block
        /// disconnects whether the login worked or not. On failure the reason is left in
        /// m_ErrorMessage.
        /// </summary>
        public bool LogIn(DateTime dtFromDate, DateTime dtToDate, bool headerandbody)
        {

            bool bReturn = false;
            m_ErrorMessage = null;
            Chilkat.Imap objImapClient = new Chilkat.Imap();
            try
            {
                CreateImapClient(out objImapClient);

               
                // false covers both a failed connect and a rejected login.
                if (ConnectToImapServer(ref objImapClient, m_UserName, m_Password) == false)
                {
                    m_ErrorMessage = objImapClient.LastErrorText;
                    bReturn = false;
                    return bReturn;
                }
                else
                {
                    bReturn = true;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal("LogIn", ex);
            }
            finally
            {
                // This also runs after the early return, so the session is closed on every path.
                objImapClient.Disconnect();
            }

            return (bReturn);
        }

        /// <summary>
        /// Backs up every mailbox in listing order. It returns false when stopped or when the
        /// connection fails. Otherwise it returns the flag of the last folder handled: true once a
        /// folder finishes, or the SelectMailbox result if that folder threw. An exception in one
        /// folder is logged and the loop moves to the next folder.
        /// </summary>
        public bool Start(DateTime dtFromDate, DateTime dtToDate, bool headerandbody,string f_downloadStartTimeFactor, int downloadGroupCount,string backupType)
        {
            m_downloadStartTimeFactor = f_downloadStartTimeFactor;
            bool bReturn = false;
            m_ErrorMessage = null;

            Chilkat.Imap objImapClient = new Chilkat.Imap();

            try
            {
                CreateImapClient(out objImapClient);

                if (ConnectToImapServer(ref objImapClient, m_UserName, m_Password) == false)
                {
                    m_ErrorMessage = objImapClient.LastErrorText;
                    bReturn = false;
                    return bReturn;
                }

                // newPath is the listing reference; see its field for when it is set.
                Chilkat.Mailboxes boxes = getAllFolders(objImapClient, newPath);

                // Subscribers get the whole list before any folder is read, or null when the
                // listing failed.
                if (OnMailboxReadEvent != null)
                {
                    OnMailboxReadEvent(this, new OnMailboxReadEventArgs(boxes));
                }

                if (boxes != null)
                {

                    for (int i = 0; i < boxes.Count; i++)
                    {
                        try
                        {
                            // Checked once per folder. IterateMails also checks before each
                            // message, so a stop takes effect in the middle of a folder too.
                            if (m_stopDownLoading == true)
                            {
                                m_objLogFile.Debug("Download stopped Explicity");
                                return false;
                            }
                            // The folder is selected before the All Mail test, so All Mail is
                            // selected but then skipped with no event, search or download.
                            bReturn = objImapClient.SelectMailbox(boxes.GetName(i));

                            FolderName = boxes.GetName(i);
                            if (FolderName == "[Gmail]/All Mail")
                            {
                                continue;
                            }

                            if (OnFolderReadEvent != null)
                            {
                                // This event carries subfolderCount of the previous folder,
                                // because the count is updated only below. The later "Completed"
                                // event carries this folder's count.
                                OnFolderReadEvent(this, new OnFolderReadEventArgs(m_UserName, GmailBackupEngineConstants.IMAP_SERVER_NAME, FolderName, newPath, boxes.Count, subfolderCount, Message, PercentageFolder));
                            }
                            PercentageWhole = 100 * (i + 1) / boxes.Count;

                            // Lists with this folder as the reference, and the count is used only
                            // in events. If the listing fails, the null result throws at Count and
                            // the catch below abandons the folder.
                            Mailboxes subFolders = getAllFolders(objImapClient, FolderName);
                            subfolderCount = subFolders.Count;
                                                      

                            string filterRange = getFilterString(dtFromDate, dtToDate, backupType);

                            // The true argument asks for UIDs rather than sequence numbers, so the
                            // later fetches work on UIDs.
                            MessageSet usefulMessages = objImapClient.Search(filterRange, true);


                            // A null set from a failed search is treated like an empty folder.
                            if (usefulMessages != null && usefulMessages.Count != 0)
                            {
                                if (headerandbody == false)
                                {
                                    // Header-only mode reads the headers and reports progress but
                                    // raises no per-message event.
                                    retrieveHeaders(usefulMessages, objImapClient, FolderName);

                                }
                                else
                                {
                                    // Full download in groups of downloadGroupCount. The messages
                                    // reach subscribers through OnMailReadEvent; this method saves
                                    // nothing itself.
                                    retrieveandCreateEmailClObject(usefulMessages, objImapClient, FolderName,downloadGroupCount);

                                }

                            }
                            else
                            {
                                                               

                                if (OnEmptyFolderReadEvent != null)
                                {
                                    // Raised when the search found nothing or failed; the folder
                                    // still gets its Completed event afterwards.
                                    OnEmptyFolderReadEvent(this, new OnEmptyFolderReadEventArgs(m_UserName, GmailBackupEngineConstants.IMAP_SERVER_NAME, FolderName, newPath, boxes.Count, subfolderCount, Message, PercentageFolder));
                                }
                            }

                            bReturn = true;
                            // After a stop, the folder gets no Completed event.
                            if (OnFolderReadEvent != null && m_stopDownLoading != true)
                            {
                                OnFolderReadEvent(this, new OnFolderReadEventArgs(m_UserName, GmailBackupEngineConstants.IMAP_SERVER_NAME, FolderName, newPath, boxes.Count, subfolderCount, "Completed", PercentageFolder));

                            }
                        }
                        catch (Exception ex)
                        {
                            
                            // Per-folder catch: the error is logged and the for loop continues
                            // with the next mailbox.
                            m_objLogFile.Fatal(ex.Message);          
                            m_objLogFile.Fatal(ex.StackTrace);         
                        }

                    } // for
                    if (OnProgressEvent != null)
                    {
                        // Raised once after all folders, with the last PercentageWhole. That value
                        // is 100 only when the final mailbox got this far and is not All Mail.
                        OnProgressEvent(this, new OnProgressEventArgs(m_UserName, Message, PercentageWhole));                        
                    }


                }
            } // try
            catch (Exception ex)
            {
                
               
                m_objLogFile.Fatal(ex.Message);               
                m_objLogFile.Fatal(ex.StackTrace);               
            }
            finally
            {
                objImapClient.Disconnect();
            }

            
            return (bReturn);
        }

        /// <summary>
        /// Walks the folders as Start does, but skips folders named in f_CompletedFolders and
        /// restarts part-way in folders keyed in f_hashTableInProgressFolders. Unlike Start, there
        /// is no try per folder, so an exception in any folder ends the whole run through the outer
        /// catch.
        /// </summary>
        public bool StartResume(DateTime dtFromDate, DateTime dtToDate, bool headerandbody, string f_downloadStartTimeFactor, int downloadGroupCount, string backupType,Hashtable f_hashTableInProgressFolders,string f_CompletedFolders)
        {
            m_downloadStartTimeFactor = f_downloadStartTimeFactor;

            #region Logic for In progress folders
            string[] tempCompletedFolders = null;
                   
            System.Collections.ArrayList alTempCompletedFolders = new System.Collections.ArrayList();

            if (f_CompletedFolders == null)
            {
                // With no list, the split gives two entries that are each a single space, so they
                // can only match a folder whose name is one space.
                f_CompletedFolders = " , ";
            }


            // Entries are not trimmed: "INBOX, Sent" yields "INBOX" and " Sent", and the second
            // never equals a folder named "Sent".
            tempCompletedFolders = f_CompletedFolders.Split(',');
            
            if (tempCompletedFolders != null)
            {
                for (int i = 0; i < tempCompletedFolders.Length; i++)
                {
                    alTempCompletedFolders.Add(tempCompletedFolders[i]);
                }
            }
                        
            #endregion
         
            // This is the return value. After the loop it holds true for a folder that was
            // processed, or the SelectMailbox result for a completed folder that was only
            // selected.
            bool folderReadFlag = false;

            bool bReturn = false;
            m_ErrorMessage = null;
            Chilkat.Imap objImapClient = new Chilkat.Imap();
            try
            {
                CreateImapClient(out objImapClient);             

                if (ConnectToImapServer(ref objImapClient, m_UserName, m_Password) == false)
                {
                    m_ErrorMessage = objImapClient.LastErrorText;
                    bReturn = false;
                    return bReturn;
                }
                Chilkat.Mailboxes boxes = getAllFolders(objImapClient, newPath);

                // Raised with CallForResume before any folder is selected, so FolderName is still
                // whatever it was from a previous run, or null. Not raised when listing failed.
                if (OnFolderReadEvent != null && boxes != null)
                {
                    OnFolderReadEvent(this, new OnFolderReadEventArgs(m_UserName, GmailBackupEngineConstants.IMAP_SERVER_NAME, FolderName, newPath, boxes.Count, subfolderCount, "CallForResume", PercentageFolder));
                }

                if (boxes != null)
                {
                    for (int i = 0; i < boxes.Count; i++)
                    {
                        // code to check weather the user stopped the download or not
                        if (m_stopDownLoading == true)
                        {
                            // Returns without the log line Start writes on a stop; the finally
                            // block still disconnects.
                            return false;
                        }
                        // As in Start, All Mail is selected before it is skipped.
                        folderReadFlag = objImapClient.SelectMailbox(boxes.GetName(i));
                        FolderName = boxes.GetName(i);
                        if (FolderName == "[Gmail]/All Mail")
                        {
                            continue;
                        }
                        if (OnFolderReadEvent != null)
                        {
                            // Every mailbox other than All Mail, completed or not, gets this
                            // CallForResume event before the completed-list check.
                            OnFolderReadEvent(this, new OnFolderReadEventArgs(m_UserName, GmailBackupEngineConstants.IMAP_SERVER_NAME, FolderName, newPath, boxes.Count, subfolderCount, "CallForResume", PercentageFolder));
                        }
                        // skip the folders which were downloaded previously

                        if (!alTempCompletedFolders.Contains(FolderName))
                        {
                            // Updated only for folders not yet completed, so skipped folders leave
                            // the previous value.
                            PercentageWhole = 100 * (i + 1) / boxes.Count;

                            Mailboxes subFolders = getAllFolders(objImapClient, FolderName);
                            subfolderCount = subFolders.Count;
                          

                            string filterRange = getFilterString(dtFromDate, dtToDate, backupType);

                            MessageSet usefulMessages = objImapClient.Search(filterRange, true);


                            // resume the in-progress folders from the last downloaded message
                            foreach (DictionaryEntry folderEntry in f_hashTableInProgressFolders)
                            {
                                // Keys are compared as strings, with exact case. A null table
                                // makes the foreach throw, and the outer catch then ends the run.
                                if (FolderName == folderEntry.Key.ToString())
                                {

                                    // The stored value is used as a position in the search result,
                                    // not as a UID. A value of 120 with 300 matches keeps
                                    // positions 120 to 299, which is 180 messages. A value at or
                                    // beyond the count leaves an empty set, so the folder is
                                    // reported as empty.
                                    int downloadedUID = Convert.ToInt32(folderEntry.Value);

                                    MessageSet NewusefulMessages = new MessageSet();
                                    for (int k = downloadedUID; k <= usefulMessages.Count - 1; k++)
                                    {
                                        int currMessageId = usefulMessages.GetId(k);
                                        NewusefulMessages.InsertId(currMessageId);

                                    }
                                    
                                    usefulMessages = NewusefulMessages;
                                }

                            }


                            if (usefulMessages != null && usefulMessages.Count != 0)
                            {
                                if (headerandbody == false) //  when it is true executes the else part
                                {
                                    retrieveHeaders(usefulMessages, objImapClient, FolderName);

                                }
                                else
                                {
                                    retrieveandCreateEmailClObject(usefulMessages, objImapClient, FolderName, downloadGroupCount);

                                }

                            }
                            else
                            {
                                if (OnEmptyFolderReadEvent != null)
                                {
                                    OnEmptyFolderReadEvent(this, new OnEmptyFolderReadEventArgs(m_UserName, GmailBackupEngineConstants.IMAP_SERVER_NAME, FolderName, newPath, boxes.Count, subfolderCount, Message, PercentageFolder));
                                }
                            }

                            // Reached only for folders that are not in the completed list.
                            folderReadFlag = true;
                            if (OnFolderReadEvent != null && m_stopDownLoading != true)
                            {
                                OnFolderReadEvent(this, new OnFolderReadEventArgs(m_UserName, GmailBackupEngineConstants.IMAP_SERVER_NAME, FolderName, newPath, boxes.Count, subfolderCount, "Completed", PercentageFolder));


                            }
                        }
                    } // for
                    if (OnProgressEvent != null)
                    {
                        OnProgressEvent(this, new OnProgressEventArgs(m_UserName, Message, PercentageWhole));
                    }


                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }  //  catch ends here
            finally
            {
                objImapClient.Disconnect();
            }

            return folderReadFlag;
        }

        /// <summary>
        /// Gets the search filter: the date range if the backup type is RANGE or INCREMENTAL, otherwise all mails.
        /// </summary>
        public string getFilterString(DateTime dtFromDate,DateTime dtToDate, string backupType)
        {
            string filterRange = null;
            if (backupType == "RANGE" || backupType == "INCREMENTAL")
            {
                // Only the days are compared, so the same day at different times gives SENTON.
                if (dtFromDate.Date.CompareTo(dtToDate.Date) == 0)
                {

                    // SENTON matches on the day in the message's Date header. The day is not
                    // zero-padded and the month comes from getMonthByName, so day 5 of month 3
                    // becomes 5-MAR- followed by the four-digit year.
                    filterRange = "SENTON " + dtFromDate.Date.Day + "-" + getMonthByName(dtFromDate.Date.Month) + "-" + dtFromDate.Date.Year.ToString();
                }
                else
                {
                    // SINCE and BEFORE test the server's internal date, not the Date header.
                    // BEFORE is exclusive, so messages on dtToDate's own day are not matched. A
                    // from date later than the to date matches nothing.
                    filterRange = "SINCE " + dtFromDate.Date.Day + "-" + getMonthByName(dtFromDate.Date.Month) + "-" + dtFromDate.Date.Year.ToString() + " BEFORE " + dtToDate.Date.Day + "-" + getMonthByName(dtToDate.Date.Month) + "-" + dtToDate.Date.Year.ToString();

                }
            }
            else
            {
                // Any other backupType, including null or a different letter case, searches ALL.
                filterRange = "ALL";
            }

            return filterRange;
        }
        /// <summary>
        /// Downloads the full messages of ms in groups of downloadGroupCount positions, raising
        /// OnMailReadEvent per message and OnProgressEvent per group. totIndiMsgCount counts
        /// messages not yet reported and drives the outer while: full groups go through the first
        /// branch and the remainder through the else branch. With 250 messages and groups of 100,
        /// two groups cover positions 0 to 199, leaving 50, and the else branch takes positions 200
        /// to 249. Returns true after a completed pass, and false on a stop or after five failed
        /// fetches in a row.
        /// </summary>
        public bool IterateMails(MessageSet ms, String fName, Chilkat.Imap impClient, String UName, String PassWord,int downloadGroupCount)
        {
            m_objLogFile.Debug("Iterate Mails");
            bool result = false;

                int percentage = 0;
                int totIndiMsgCount = ms.Count;


                int count = 0;
                // downloadGroupCount must be above zero: zero throws DivideByZeroException at the
                // division below, outside any catch here, so it reaches the caller. An empty set
                // skips the loop and returns false.
                while (totIndiMsgCount > 0)
                {

                    if (totIndiMsgCount >= downloadGroupCount)
                    {
                        int loopCount = totIndiMsgCount / downloadGroupCount;

                        int startIndex = 0;
                        int endIndex = downloadGroupCount;
                        // Counts consecutive failed fetches. It carries over from group to group
                        // and is reset only after a fetch that returns messages.
                        int networkIssueCount = 0;

                        m_objLogFile.Debug("Total loops " + loopCount);
                        for (int k = 1; k <= loopCount; k++)
                        {
                            try
                            {
                                m_objLogFile.Debug("loops " + k);

                                MessageSet subsetMSG = new MessageSet();
                                int localIndex = 0;
                                for (int i = startIndex; i < endIndex; i++)
                                {
                                    try
                                    {

                                        // An id of -1 is left out of the group, so a group may
                                        // hold fewer than downloadGroupCount messages.
                                        int uidx = ms.GetId(i);

                                        if (uidx != -1)
                                        {
                                            subsetMSG.InsertId(uidx);
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                    catch (Exception) {
                                        m_objLogFile.Debug(" for (int i = startIndex; i < endIndex; i++)" + loopCount);
                                    }

                                    
                                    count++;
                                }

                                m_objLogFile.Debug("check 1 " + k);


                                // Headers and full messages are fetched separately for the same
                                // group, so a header email can stand in when the full one fails.
                                EmailBundle headerBundle = impClient.FetchHeaders(subsetMSG);
                                EmailBundle bundle = impClient.FetchBundle(subsetMSG);
                                // The window moves on before the result is checked; the retry
                                // branch below moves it back.
                                startIndex = startIndex + downloadGroupCount;
                                endIndex = endIndex + downloadGroupCount;
                                localIndex++;

                                if (bundle.MessageCount == 0)
                                {
                                    // Every empty fetch waits 20 seconds before deciding what to
                                    // do.
                                    Thread.Sleep(20000);
                                    networkIssueCount = networkIssueCount + 1;
                                    m_objLogFile.Debug("Total loops " + loopCount);

                                    // On the first and second failure in a row, the window and k
                                    // move back, the session is rebuilt and the same group is
                                    // fetched again, with no event raised.
                                    if (networkIssueCount <= 2)
                                    {
                                        startIndex = startIndex - downloadGroupCount;
                                        endIndex = endIndex - downloadGroupCount;
                                        k = k - 1;

                                        m_objLogFile.Debug("fetchBundleRetries" + networkIssueCount);
                                        impClient.Connect(GmailBackupEngineConstants.IMAP_SERVER_NAME);
                                        impClient.Login(UName, PassWord);
                                        impClient.SelectMailbox(this.FolderName);
                                        continue;
                                    }

                                    // The 3rd and 4th failures give up on this group. The window
                                    // already points at the next group, each missed slot is
                                    // reported as NetworkInterrupt with a null email, and the
                                    // count still to go is reduced.
                                    if (networkIssueCount < 5)
                                    {
                                        if (OnMailReadEvent != null)
                                        {
                                            try
                                            {
                                                m_objLogFile.Debug("IN -> bundle.MessageCount == 0");
                                                // localIndex is 1 here, because it is reset for each
                                                // group and raised once above. Groups of 100
                                                // therefore produce 99 events, and totIndiMsgCount
                                                // falls by 99.
                                                for (int missedIndex = localIndex; missedIndex < downloadGroupCount; missedIndex++)
                                                {
                                                    OnMailReadEvent(this, new OnMailReadEventArgs(UName, GmailBackupEngineConstants.IMAP_SERVER_NAME, fName, newPath, null, percentage, "NetworkInterrupt"));
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        totIndiMsgCount = totIndiMsgCount - (downloadGroupCount - localIndex);
                                        m_objLogFile.Debug("fetchBundleRetries" + networkIssueCount);
                                        impClient.Connect(GmailBackupEngineConstants.IMAP_SERVER_NAME);
                                        impClient.Login(UName, PassWord);
                                        impClient.SelectMailbox(this.FolderName);
                                        continue;
                                    }

                                    // On the fifth failure in a row, one last NetworkInterrupt
                                    // event is raised and the static stop flag is set, and false
                                    // is returned. The flag also halts the folder loop of Start or
                                    // StartResume at its next check.
                                    if (OnMailReadEvent != null)
                                    {
                                        m_objLogFile.Debug("IN -> bundle.MessageCount == 0");
                                        OnMailReadEvent(this, new OnMailReadEventArgs(UName, GmailBackupEngineConstants.IMAP_SERVER_NAME, fName, newPath, null, percentage, "NetworkInterrupt"));
                                    }
                                    m_objLogFile.Debug("IN -> m_stopDownLoading = true");
                                    m_stopDownLoading = true;
                                    return false;
                                }

                                // Position in the bundle where the for loop restarts after a
                                // missing message.
                                int msgIdx = 0;

                                String mailErrorText = null;
                                m_objLogFile.Debug("Else part");
                                networkIssueCount = 0;


                                bool restartLoop = true;
                                while (restartLoop)
                                {
                                    restartLoop = false;
                                    for (int j = msgIdx; j < bundle.MessageCount; j++)
                                    {
                                        try
                                        {
                                            // Checked before each message, so a stop from
                                            // stopDownloading takes effect between messages.
                                            if (m_stopDownLoading == true)
                                            {
                                                return false;
                                            }

                                            // A message counts as done before it is read, so one
                                            // that fails still moves the percentage. With 250
                                            // messages the first gives 100 * 1 / 250 = 0, and the
                                            // 125th gives 50.
                                            totIndiMsgCount = totIndiMsgCount - 1;
                                            percentage = 100 * (ms.Count - totIndiMsgCount) / ms.Count;

                                            Chilkat.Email oExceptionEmail = null;
                                            Chilkat.Email objEmail = null;

                                            try
                                            {
                                                try
                                                {
                                                    oExceptionEmail = headerBundle.GetEmail(j);//this line will get the email with exception in it.
                                                }
                                                catch (Exception exp)
                                                {
                                                    m_objLogFile.Error(exp.Message);
                                                    m_objLogFile.Error(exp.StackTrace);
                                                }
                                                objEmail = bundle.GetEmail(j);

                                                // For a null full email, the header email is
                                                // reported with the current error text. After 20
                                                // seconds the session is rebuilt and the for loop
                                                // starts again at j + 1 in the same bundle, which is
                                                // already held in memory.
                                                if (objEmail == null)
                                                {
                                                    try
                                                    {
                                                        if (OnMailReadEvent != null)
                                                        {
                                                            OnMailReadEvent(this, new OnMailReadEventArgs(UName, GmailBackupEngineConstants.IMAP_SERVER_NAME, fName, newPath, oExceptionEmail, percentage, mailErrorText));
                                                        }
                                                    }

                                                    catch (Exception ee)
                                                    {
                                                        m_objLogFile.Error(ee.Message);
                                                        m_objLogFile.Error(ee.StackTrace);
                                                    }

                                                    msgIdx = j + 1;

                                                    Thread.Sleep(20000);
                                                    impClient.Connect(GmailBackupEngineConstants.IMAP_SERVER_NAME);
                                                    impClient.Login(UName, PassWord);
                                                    impClient.SelectMailbox(this.FolderName);
                                                    restartLoop = true;
                                                    break;
                                                }


                                            }
                                            //  if we have some exception in processing mail, we will get the mail header info and we will display the 
                                            //  corresponding mail with an error message
                                            catch (Exception ex)
                                            {
                                                // The header email stands in for the full one, and
                                                // the error text travels with it in the event.
                                                mailErrorText = ex.Message + "|" + ex.StackTrace;
                                                objEmail = oExceptionEmail;
                                            }

                                            if (OnMailReadEvent != null)
                                            {
                                                // Reading Subject throws when objEmail is null, for
                                                // example when both fetches failed. Such a message
                                                // is logged by the catch below and gets no event.
                                                System.String str = objEmail.Subject;

                                                OnMailReadEvent(this, new OnMailReadEventArgs(UName, GmailBackupEngineConstants.IMAP_SERVER_NAME, fName, newPath, objEmail, percentage, mailErrorText));
                                                // Cleared so that the error text is sent only with
                                                // the message it belongs to.
                                                mailErrorText = null;


                                            }

                                        }
                                        catch (Exception exm)
                                        {
                                            m_objLogFile.Error(exm.Message);
                                            m_objLogFile.Error(exm.StackTrace);
                                        }
                                    }
                                }


                                if (OnProgressEvent != null)
                                {


                                    // One progress event per group, with the percentage reached at
                                    // its last message.
                                    OnProgressEvent(this, new OnProgressEventArgs(m_UserName, Message, percentage));
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.Error(ex.Message);
                                m_objLogFile.Error(ex.StackTrace);
                            }
                        }  //  for 

                    } // if (totIndiMsgCount >= downloadGroupCount)
                    else
                    {

                        if (m_stopDownLoading == true)
                        {
                            return false;
                        }

                        try
                    {
                     
                        System.String mailErrorText = null;


                            MessageSet ex_ms = new MessageSet();


                            // Takes the last totIndiMsgCount positions: with 250 messages and 50
                            // left, these are positions 200 to 249.
                            for (int i = ms.Count - totIndiMsgCount; i <= ms.Count - 1; i++)
                            {
                                try
                                {
                                    int uidx = ms.GetId(i);
                                    ex_ms.InsertId(uidx);
                                    count++;
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.Error(ex.Message);
                                    m_objLogFile.Error(ex.StackTrace);
                                }
                            }


                            EmailBundle headerBundle = impClient.FetchHeaders(ex_ms);
                        
                            EmailBundle bundle = impClient.FetchBundle(ex_ms);
                                   


                                int crashRetry = 0;
                                // Only the header fetch is tested. crashRetry reaches 3 on the
                                // third pass and breaks, so at most two refetches run, each after
                                // a NetworkInterrupt event and a 20-second wait.
                                while (headerBundle.MessageCount == 0)
                                {
                                    crashRetry++;
                                    if (crashRetry >= 3)
                                    {
                                        break;
                                    }


                                    if (OnMailReadEvent != null)
                                    {

                                        try
                                        {
                                            m_objLogFile.Debug("IN -> bundle.MessageCount == 0");
                                            OnMailReadEvent(this, new OnMailReadEventArgs(UName, GmailBackupEngineConstants.IMAP_SERVER_NAME, fName, newPath, null, percentage, "NetworkInterrupt"));

                                        }
                                        catch (Exception)
                                        {
                                          
                                        }
                                    }


                                    Thread.Sleep(20000);
                                    impClient.Connect(GmailBackupEngineConstants.IMAP_SERVER_NAME);
                                    impClient.Login(UName, PassWord);
                                    impClient.SelectMailbox(this.FolderName);

                                    headerBundle = impClient.FetchHeaders(ex_ms);
                                    bundle = impClient.FetchBundle(ex_ms);



                                }
                                // If the fetch is still empty, the stop flag is set, which halts
                                // the caller's folder loop, and true is returned.
                                if (headerBundle.MessageCount == 0)
                                {
                                    m_objLogFile.Debug("IN -> m_stopDownLoading_TWO = true");
                                    m_stopDownLoading = true;
                                    return true;
                                }
                        
                        try
                        {

                            int msgIdx = 0;
                            bool restartLoop = true;
                            while (restartLoop)
                            {
                            restartLoop = false;
                            for (int j = msgIdx; j <= bundle.MessageCount - 1; j++)
                            {



                                try
                                {
                                    if (m_stopDownLoading == true)
                                    {
                                        return false;
                                    }

                                    totIndiMsgCount = totIndiMsgCount - 1;
                                    percentage = 100 * (ms.Count - totIndiMsgCount) / ms.Count;

                                    Chilkat.Email objEmail = null;
                                    Chilkat.Email oExceptionEmail = null;
                                    try
                                    {
                                        oExceptionEmail = headerBundle.GetEmail(j);

                                            objEmail = bundle.GetEmail(j);
                                            // In this branch the session is rebuilt without the
                                            // 20-second wait, and the event carries no error text.
                                            if (objEmail == null)
                                            {
                                                try
                                                {
                                                    if (OnMailReadEvent != null)
                                                    {
                                                        OnMailReadEvent(this, new OnMailReadEventArgs(UName, GmailBackupEngineConstants.IMAP_SERVER_NAME, fName, newPath, oExceptionEmail, percentage, null));
                                                    }

                                                }

                                                catch
                                                {
                                                }

                                                // The session is rebuilt, and the bundle is walked
                                                // again from the message after the failed one.
                                                msgIdx = j + 1;
                                                impClient.Connect(GmailBackupEngineConstants.IMAP_SERVER_NAME);
                                                impClient.Login(UName, PassWord);
                                                impClient.SelectMailbox(this.FolderName);

                                                restartLoop = true;
                                                break;
                                            }
                                    }

                                    catch (Exception exp)
                                    {
                                        mailErrorText = exp.Message + "|" + exp.StackTrace;
                                        objEmail = oExceptionEmail;
                                    }

                                    if (OnMailReadEvent != null)
                                    {
                                        // As in the first branch, a null objEmail throws here and
                                        // the message gets no event.
                                        System.String str = objEmail.Subject;

                                        OnMailReadEvent(this, new OnMailReadEventArgs(UName, GmailBackupEngineConstants.IMAP_SERVER_NAME, fName, newPath, objEmail, percentage, mailErrorText));
                                        mailErrorText = null;
                                    }

                                }
                                catch (Exception eex)
                                {
                                    m_objLogFile.Error(eex.Message);
                                    m_objLogFile.Error(eex.StackTrace);
                                }
                                    
                            }
                            }

                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Error(ex.Message);
                            m_objLogFile.Error(ex.StackTrace);
                        }
                        if (OnProgressEvent != null)
                        {
                            OnProgressEvent(this, new OnProgressEventArgs(m_UserName, Message, percentage));
                        }

                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(ex.Message);
                        m_objLogFile.Error(ex.StackTrace);
                    }

                    }  //  else blk of (totIndiMsgCount >= downloadGroupCount)
                    // Set after each pass of the while loop; the loop ends when totIndiMsgCount
                    // reaches zero.
                    result = true;
                }

            return result;
        }  //  IterateMails Method

       

        /// <summary>
        /// Walks the header-only fetch. It raises progress events but never OnMailReadEvent.
        /// </summary>
        public bool IterateHeaders(MessageSet ms, String fName, Chilkat.Imap impClient, String UName, String PassWord)
        {

            bool result = false;

            try
            {

                EmailBundle headerBundle = new EmailBundle();
                int totIndiMsgCount = ms.Count;
                // Headers are fetched 50 positions at a time.
                int partialMsgCount = 50;
                int loopMsgCount = ms.Count;



                while (loopMsgCount > 0)
                {
                    // With 120 messages, divCount is 2, totalParts is 3 and PercentageFolder is
                    // 100 / 3 = 33.
                    int divCount = loopMsgCount / partialMsgCount;
                    totalParts = divCount + 1;
                    PercentageFolder = 100 / totalParts;
                    Message = "Downloading.";

                    int accessedIndiCount = 0;
                    int percentage = 0;


                    // This branch fetches the whole set ms in one request. It is taken on the
                    // first pass when ms has fewer than 50 ids, and on the pass after the batches
                    // when a remainder is left.
                    if (divCount == 0)
                    {
                        headerBundle = impClient.FetchHeaders(ms);
                        if (headerBundle == null)
                        {
                            return result;
                        }

                        for (int j = 0; j < headerBundle.MessageCount; j++)
                        {

                            try
                            {
                                percentage = 100 * (j + 1) / headerBundle.MessageCount;

                                // Each header email is read and dropped; nothing is stored or
                                // written.
                                Chilkat.Email objEmail = headerBundle.GetEmail(j);
                            }
                            catch (Exception)
                            {
                                continue;
                            }

                        }
                        if (OnProgressEvent != null)
                        {
                            OnProgressEvent(this, new OnProgressEventArgs(m_UserName, Message,  PercentageWhole));
                        }
                        // Marks every id as done, so this pass ends the loop.
                        accessedIndiCount = ms.Count;


                    }
                    else
                    {
                        int recordsProcessed = 0;
                        int rangeStart = 0;
                        int rangeEnd = partialMsgCount;
                        for (int i = 1; i <= divCount; i++)
                        {
                            MessageSet subsetMSG = new MessageSet();
                            // Positions rangeStart to rangeEnd - 1: one batch of partialMsgCount ids.
                            for (int j = rangeStart; j < rangeEnd; j++)
                            {
                                int mseqNum = ms.GetId(j);
                                subsetMSG.InsertId(mseqNum);
                            }
                            headerBundle = impClient.FetchHeaders(subsetMSG);
                            if (headerBundle == null)
                            {
                                return result;
                            }

                            for (int k = 0; k < headerBundle.MessageCount; k++)
                            {
                                // Computed before recordsProcessed grows: with 120 messages the
                                // first batch ends at 100 * 49 / 120 = 40 and the second at 100 *
                                // 99 / 120 = 82.
                                percentage = 100 * (recordsProcessed) / ms.Count;
                                Chilkat.Email objEmail = headerBundle.GetEmail(k);

                                recordsProcessed += 1;

                            }                            
                            if (OnProgressEvent != null)
                            {
                                OnProgressEvent(this, new OnProgressEventArgs(m_UserName, Message, percentage));
                            }
                            rangeStart = rangeStart + partialMsgCount;
                            rangeEnd = rangeEnd + partialMsgCount;


                        }
                        // For 120 messages, 100 are done and loopMsgCount becomes 20, so the loop
                        // runs once more through the single-fetch branch.
                        accessedIndiCount = divCount * partialMsgCount;


                    }

                    loopMsgCount = totIndiMsgCount - accessedIndiCount;
                    int leftoverCount = loopMsgCount;

                    if (leftoverCount == 0)
                    {
                        if (OnProgressEvent != null)
                        {
                            // These two events pass fName where the other progress events pass the
                            // user name.
                            OnProgressEvent(this, new OnProgressEventArgs(fName, Message, PercentageWhole));
                        }
                        // result is still false when this return is reached.
                        return result;
                    }
                    else
                    {
                        if (OnProgressEvent != null)
                        {
                            OnProgressEvent(this, new OnProgressEventArgs(fName, Message, PercentageWhole));
                        }
                    }

                }  // while loop end
                result = true;

            }  //  try
            catch (Exception ex)
            {
                result = false;
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }



            return result;
        
    } // IterateHeaders end

        /// <summary>
        /// Saves each message of the bundle as an .eml. It fetches each message again by its id in
        /// mSet, the bundle's set. On a null result it disconnects, reconnects, logs in, selects
        /// the folder fname again, and resumes at the next message.
        /// </summary>
        public void SaveEmlFromMSet(Chilkat.Imap ImapClient, Chilkat.EmailBundle eBundle, string fname, string userName, string passWord, Chilkat.MessageSet mSet)
        {
            // i runs from 1 to MessageCount inclusive. mSet is read at i - 1, so its first id is
            // at position 0.
            int startIndex = 1;

            bool restartLoop = true;
            while (restartLoop)
            {
                restartLoop = false;
                if (eBundle.MessageCount != 0)
                {
                    for (int i = startIndex; i <= eBundle.MessageCount; i++)
                    {
                        try
                        {
                            Chilkat.Email email = null;

                            try
                            {
                                // The result is discarded and any exception is ignored; the saved
                                // copy comes from FetchSingle below.
                                eBundle.GetEmail(i);
                            }
                            catch
                            {
                            }
                            // HasUids tells FetchSingle whether the id is a UID or a sequence
                            // number, matching how mSet was built.
                            email = ImapClient.FetchSingle(mSet.GetId(i - 1), mSet.HasUids);
                            EmailClass eClass = new EmailClass(email);
                            if (email == null)
                            {
                                ImapClient.Disconnect();

                                startIndex = i + 1;
                                ImapClient.Connect(GmailBackupEngineConstants.IMAP_SERVER_NAME);
                                ImapClient.Login(userName, passWord);
                                ImapClient.SelectMailbox(fname);

                                restartLoop = true;
                                break;
                            }
                            // intYear and newPath are passed, but generateEMLPath overwrites both
                            // parameters before using them.
                            generateEMLPath(email, intYear, newPath, fname);
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Fatal(ex.Message);
                            m_objLogFile.Fatal(ex.StackTrace);
                        }

                    }
                }
            }


        }
       
        /// <summary>
        /// Creates Profile/&lt;user&gt;/&lt;run factor&gt;/&lt;fname&gt; under the active directory
        /// one level at a time and leaves newPath at the folder level for later events and
        /// listings. CreateDirectory does nothing for a level that already exists, so repeat calls
        /// change nothing. It also sets PercentageFolder to 100.
        /// </summary>
        public void SaveEmptyFolder(string fname, int intYr)
        {
            PercentageFolder = 100;
            intYr = intYear;

            newPath = Path.Combine(m_activeDir, "Profile");
            Directory.CreateDirectory(newPath);
            newFileName = m_UserName;
            newPath = Path.Combine(newPath, newFileName);
            Directory.CreateDirectory(newPath);
            newFileName = m_downloadStartTimeFactor;
            newPath = Path.Combine(newPath, newFileName);
            Directory.CreateDirectory(newPath);
            newFileName = fname;
            newPath = Path.Combine(newPath, newFileName);
            Directory.CreateDirectory(newPath);
        
        }

        /// <summary>
        /// Writes one message's MIME text to an .eml file named after its subject, inside the same
        /// directory chain SaveEmptyFolder builds. The parameter Path hides System.IO.Path, which
        /// is why that class is written out in full. The newPath field is not touched, but
        /// newFileName is.
        /// </summary>
        internal void generateEMLPath(Chilkat.Email email, int Year, String Path, String folderName)
        {
                string str = email.GetMime();

                Year = email.EmailDate.Year;

                Path = System.IO.Path.Combine(m_activeDir, "Profile");
                Directory.CreateDirectory(Path);
            newFileName = m_UserName;
            Path = System.IO.Path.Combine(Path, newFileName);
            Directory.CreateDirectory(Path);
            newFileName = m_downloadStartTimeFactor;
            Path = System.IO.Path.Combine(Path, newFileName);
            Directory.CreateDirectory(Path);
            // A folder name containing '/' becomes nested directories, because '/' is a directory
            // separator for CreateDirectory on Windows.
            newFileName = folderName;
            Path = System.IO.Path.Combine(Path, newFileName);
            Directory.CreateDirectory(Path);
            // Characters not allowed in file names become '_': a subject "Re: plan?" gives "Re_
            // plan_.eml", and an empty subject gives ".eml".
            newFileName = email.Subject.ToString() + ".eml";
            foreach (char invalidChar in System.IO.Path.GetInvalidFileNameChars())
            {
                newFileName = newFileName.Replace(invalidChar, '_');
            }
            string folderPath = Path;
            Path = System.IO.Path.Combine(folderPath, newFileName);
            // A name already taken in the folder gets a "_0", "_1", ... suffix, so each message
            // has a file of its own.
            for (int i = 0; File.Exists(Path); i++)
            {
                Path = System.IO.Path.Combine(folderPath, System.IO.Path.GetFileNameWithoutExtension(newFileName) + "_" + i + ".eml");
            }

                // Opened in append mode, but the loop above has picked a name that is not in use,
                // so the file is new. The text is written as UTF-8 with a trailing line break.
                TextWriter mWriter = new StreamWriter(Path, true);
                mWriter.WriteLine(str);
                mWriter.Close();
           
        }

        internal void retrieveHeaders(Chilkat.MessageSet messageSet, Chilkat.Imap imapClient, String folderName)
        {
            // Header-only path; the result of IterateHeaders is dropped.
            IterateHeaders(messageSet, folderName, imapClient, m_UserName, m_Password);
        }

        private void retrieveandCreateEmailClObject(Chilkat.MessageSet messageset, Chilkat.Imap imapClient, String folderName,int downloadGroupCount)
        {
            // Passes the stored credentials so that IterateMails can log in again after
            // reconnecting; the result is dropped.
            IterateMails(messageset, folderName, imapClient, m_UserName, m_Password,downloadGroupCount);            
        }


        /// <summary>
        /// Maps 1 to 12 to upper-case English month abbreviations for IMAP search dates, whatever
        /// the current culture is. Any other number gives an empty string.
        /// </summary>
        public string getMonthByName(int intnoOfMonth)
        {
            string strnoOfMonth = "";
            try
            {
                switch (intnoOfMonth)
                {
                    case 1:
                        strnoOfMonth = "JAN";
                        break;
                    case 2:
                        strnoOfMonth = "FEB";
                        break;
                    case 3:
                        strnoOfMonth = "MAR";
                        break;
                    case 4:
                        strnoOfMonth = "APR";
                        break;
                    case 5:
                        strnoOfMonth = "MAY";
                        break;
                    case 6:
                        strnoOfMonth = "JUN";
                        break;
                    case 7:
                        strnoOfMonth = "JUL";
                        break;
                    case 8:
                        strnoOfMonth = "AUG";
                        break;
                    case 9:
                        strnoOfMonth = "SEP";
                        break;
                    case 10:
                        strnoOfMonth = "OCT";
                        break;
                    case 11:
                        strnoOfMonth = "NOV";
                        break;
                    case 12:
                        strnoOfMonth = "DEC";
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
            return strnoOfMonth;
        }

        /// <summary>
        /// Lists mailboxes with pattern "*" under the reference FPath. It returns null when the
        /// result is null or an exception is thrown; the exception is logged.
        /// </summary>
        internal Chilkat.Mailboxes getAllFolders(Chilkat.Imap imap, string FPath)
        {
            Chilkat.Mailboxes folders = null;

            string mailboxPattern = "*";
           

            try
            {

                folders = imap.ListMailboxes(FPath, mailboxPattern);  
                if (folders == null)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }


            return folders;
        }
       
        #endregion UnRead Count

        #region ConnectToServer

        /// <summary>
        /// Connects to the server named by GmailBackupEngineConstants.IMAP_SERVER_NAME over SSL and
        /// logs in, raising a success or failure event at each step. The result is Connect's when
        /// no login is tried, and Login's otherwise. With a null user name or password the login is
        /// skipped, so a successful connect alone returns true. Exceptions are logged and leave the
        /// result as it stood.
        /// </summary>
        public bool ConnectToImapServer(ref Chilkat.Imap imapClient, string Username, string Password)
        {
            bool result = false;
            imapClient.Ssl = true;
            imapClient.UnlockComponent("YOUR_CHILKAT_UNLOCK_CODE");
           
            
            try
            {
                result = imapClient.Connect(GmailBackupEngineConstants.IMAP_SERVER_NAME);
                if (result == true)
                {
                    if (ConnectionSuccessEvent != null)
                    {
                        ConnectionSuccessEvent(this, new ConnectionSuccessEventArgs(GmailBackupEngineConstants.IMAP_SERVER_NAME, 3, BackupErrorMessages.CONNECTION_SUCCESS));
                    }

                    if (Username != null && Password != null)
                    {
                        result = imapClient.Login(Username, Password);
                        if (result == true)
                        {

                            if (OnLoginSuccessEvent != null)
                            {
                                OnLoginSuccessEvent(this, new OnLoginSuccessEventArgs(m_UserName, 4, BackupErrorMessages.AUTHENTICATION_SUCCESS));
                            }
                        }
                        else
                        {
                            if (OnLoginFailureEvent != null)
                            {
                                OnLoginFailureEvent(this, new OnLoginFailureEventArgs(m_UserName, 2, BackupErrorMessages.AUTHENTICATION_FAILED));
                            }
                        }
                    }
                }
                else
                {
                    // Only connect failures are stored here. For a rejected login, the callers
                    // copy LastErrorText into m_ErrorMessage themselves.
                    m_ErrorMessage = imapClient.LastErrorText;
                    if (ConnectionFailureEvent != null)
                    {
                        ConnectionFailureEvent(this, new ConnectionFailureEventArgs(GmailBackupEngineConstants.IMAP_SERVER_NAME, 3, BackupErrorMessages.CONNECTION_FAILED));
                    }
                    m_objLogFile.Error(BackupErrorMessages.CONNECTION_FAILED);
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }

            return result;
        }

        #endregion ConnectToServer

        #region privateMethods

         /// <summary>
         /// Gives the day without padding, the month through the "MMM" format of the current
         /// culture, and the year. Unlike getMonthByName, the month name here follows the culture.
         /// </summary>
         private string getDateString(DateTime date)
        {
            return date.Day + "-" + date.ToString("MMM") + "-" + date.Year;
        }

         /// <summary>
         /// Static, so it sets the flag for every instance at once. true makes running loops return
         /// at their next check. Nothing else sets the flag back to false, so false must be passed
         /// again before a new run.
         /// </summary>
         public static bool stopDownloading(bool f_stopDownloading)
         {
             m_stopDownLoading = f_stopDownloading;


             return m_stopDownLoading;
         }

        #endregion privateMethods
         
    }

   
}
