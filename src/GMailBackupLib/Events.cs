/*
 * Defines the argument objects that the backup library's events carry: one per folder, one per
 * mail, one for general progress and one for the mailbox list. Each takes its values in the
 * constructor and exposes them only through getters, so they cannot be reassigned after the event
 * is raised.
 */
using System;

namespace GMailBackupLib.Events
{
    /// <summary>
    /// A folder reached by the backup; Message is "Completed" once all its mails were read.
    /// </summary>
    public class OnFolderReadEventArgs : OnEmptyFolderReadEventArgs
    {
        /// <summary>
        /// Adds no members of its own; all eight arguments go unchanged to the base constructor, so
        /// it differs from its base only by type.
        /// </summary>
        public OnFolderReadEventArgs(String uName, string hostName, string fName, string fPath, int fCount, int sfCount, string message, int percent)
            : base(uName, hostName, fName, fPath, fCount, sfCount, message, percent)
        {
        }
    }

    public class OnMailReadEventArgs : EventArgs
    {
        private string m_userName;
        private string m_IMAPhostName;
        private string m_folderName;
        private string m_folderPath;
        /// <summary>
        /// Keeps the mail object passed in, and EmailCLS returns that same reference, so readers
        /// share it with the raiser.
        /// </summary>
        private Chilkat.Email m_emailClass;
        private int m_percentageMail;
        private string m_message;

        public string UserName
        {
            get { return m_userName; }
        }

        public string IMAPhostName
        {
            get { return m_IMAPhostName; }
        }

        public string FolderName
        {
            get { return m_folderName; }
        }

        public string FolderPath
        {
            get { return m_folderPath; }
        }

        public Chilkat.Email EmailCLS
        {
            get { return m_emailClass; }
        }

        public int EmailPercent
        {
            get { return m_percentageMail; }
        }

        public string Message
        {
            get { return m_message; }
        }

        /// <summary>
        /// Arguments are stored in order and unchecked; percentageMail is kept as given, with no
        /// range enforced.
        /// </summary>
        public OnMailReadEventArgs(String userName, string IMAPhostName, string folderName, string folderPath, Chilkat.Email email, int percentageMail, string message)
        {
            m_userName = userName;
            m_IMAPhostName = IMAPhostName;
            m_folderName = folderName;
            m_folderPath = folderPath;
            m_emailClass = email;
            m_percentageMail = percentageMail;
            m_message = message;
        }
    }

    public class OnProgressEventArgs : EventArgs
    {
        private string m_userName;
        private string m_message;
        private int m_percent;

        public string UserName
        {
            get { return m_userName; }
        }

        public string Message
        {
            get { return m_message; }
        }

        public int Percent
        {
            get { return m_percent; }
        }

        /// <summary>
        /// Percent is stored as given; no range is enforced here.
        /// </summary>
        public OnProgressEventArgs(String userName, string message, int percent)
        {
            m_userName = userName;
            m_message = message;
            m_percent = percent;
        }
    }

    public class OnMailboxReadEventArgs : EventArgs
    {
        private Chilkat.Mailboxes m_mailboxes;

        public Chilkat.Mailboxes Mailboxes
        {
            get { return m_mailboxes; }
        }

        /// <summary>
        /// Stores a reference to the mailbox collection rather than a copy of it.
        /// </summary>
        public OnMailboxReadEventArgs(Chilkat.Mailboxes mailboxes)
        {
            m_mailboxes = mailboxes;
        }
    }
}
