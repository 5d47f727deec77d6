/*
 * Defines the event-argument classes that describe login, connection, empty-folder and
 * message-download outcomes, plus three small classes that each pair an address with a name. The
 * login and connection classes have the same three-field shape for both success and failure. In
 * those four classes ErrorCode has an internal setter, so only code inside this library can change
 * it after construction. The folder and download classes expose getters only, so everything is
 * fixed by the constructor. CC, To and From are plain public-field holders with no constructors or
 * checks.
 */
using System;

namespace GMailBackupLib
{
    /// <summary>
    /// Carries the user name, numeric code and text of a failed login, all set by the constructor.
    /// UserName and ErrorMessage stay publicly writable afterwards.
    /// </summary>
    public class OnLoginFailureEventArgs : EventArgs
    {
        private int m_errorCode;
        private string m_errorMessage;
        private string m_userName;

        public string UserName
        {
            get { return m_userName; } set { m_userName = value; }
        }

        /// <summary>
        /// The internal setter lets code outside this assembly read the code but not replace it.
        /// </summary>
        public int ErrorCode
        {
            get { return m_errorCode; } internal set { m_errorCode = value; }
        }

        public string ErrorMessage
        {
            get { return m_errorMessage; } set { m_errorMessage = value; }
        }

        public OnLoginFailureEventArgs(String userName, int errorCode, string errorMessage)
        {
            m_userName = userName;
            m_errorCode = errorCode;
            m_errorMessage = errorMessage;
        }
    }

    /// <summary>
    /// Mirrors the failure class field for field, so a successful login also carries an error code
    /// and message slot.
    /// </summary>
    public class OnLoginSuccessEventArgs : EventArgs
    {
        private int m_errorCode;
        private string m_errorMessage;
        private string m_userName;

        public string UserName
        {
            get { return m_userName; }
            set { m_userName = value; }
        }

        public int ErrorCode
        {
            get { return m_errorCode; }
            internal set { m_errorCode = value; }
        }

        public string ErrorMessage
        {
            get { return m_errorMessage; }
            set { m_errorMessage = value; }
        }

        public OnLoginSuccessEventArgs(String userName, int errorCode, string errorMessage)
        {
            m_userName = userName;
            m_errorCode = errorCode;
            m_errorMessage = errorMessage;
        }
    }

    /// <summary>
    /// CC, To and From each hold one name and one address in public fields that start out null.
    /// They share no base type, so one cannot be passed where another is expected.
    /// </summary>
    public class CC
    {
        //---Public Variables---//
        public string m_userName;
        public string m_emailAddress;
    }//End of Class CC

    /// <summary>
    /// Same two public fields as CC, kept as a distinct type.
    /// </summary>
    public class To
    {
        //---Public Variables---//
        public string m_userName;
        public string m_emailAddress;
    }//End of Class To

    /// <summary>
    /// Same two public fields as CC, kept as a distinct type.
    /// </summary>
    public class From
    {
        //---Public Variables---//
        public string m_userName;
        public string m_emailAddress;
    }//End of Class From

    /// <summary>
    /// Reports a failed connection keyed by host name instead of user name. Otherwise it matches
    /// the login argument classes, including the internal ErrorCode setter.
    /// </summary>
    public class ConnectionFailureEventArgs : EventArgs
    {
        private int m_errorCode;
        private string m_errorMessage;
        private string m_hostName;
        public string HostName
        {
            get
            {
                return m_hostName;
            }
            set
            {
                m_hostName = value;
            }
        }
        public int ErrorCode
        {
            get
            {
                return m_errorCode;
            }
            internal set
            {
                m_errorCode = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return m_errorMessage;
            }
            set
            {
                m_errorMessage = value;
            }
        }

        public ConnectionFailureEventArgs(String hostName, int errorCode, string errorMessage)
        {
            m_hostName = hostName;
            m_errorCode = errorCode;
            m_errorMessage = errorMessage;
        }
    }

    /// <summary>
    /// Success counterpart of ConnectionFailureEventArgs, with the same host, code and message
    /// fields.
    /// </summary>
    public class ConnectionSuccessEventArgs : EventArgs
    {
        private int m_errorCode;
        private string m_errorMessage;
        private string m_hostName;
        public string HostName
        {
            get
            {
                return m_hostName;
            }
            set
            {
                m_hostName = value;
            }
        }
        public int ErrorCode
        {
            get
            {
                return m_errorCode;
            }
            internal set
            {
                m_errorCode = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return m_errorMessage;
            }
            set
            {
                m_errorMessage = value;
            }
        }

        public ConnectionSuccessEventArgs(String hostName, int errorCode, string errorMessage)
        {
            m_hostName = hostName;
            m_errorCode = errorCode;
            m_errorMessage = errorMessage;
        }
    }

    /// <summary>
    /// All eight properties are get-only, so the values given to the constructor cannot change for
    /// the object's lifetime.
    /// </summary>
    public class OnEmptyFolderReadEventArgs : EventArgs
    {
        private string m_userName;
        private string m_IMAP_hostname;
        private string m_folderName;
        private string m_folderPath;
        private int m_folderCount;
        private int m_subfolderCount;
        private string m_message;
        /// <summary>
        /// Stored exactly as passed. Nothing limits it to 0–100, so values such as -5 or 150 pass
        /// through unchanged.
        /// </summary>
        private int m_percent;

        public string UserName
        {
            get { return m_userName; }
        }

        public string IMAPhostName
        {
            get { return m_IMAP_hostname; }
        }

        public string FolderName
        {
            get { return m_folderName; }
        }

        public string FolderPath
        {
            get { return m_folderPath; }
        }

        public int FolderCount
        {
            get { return m_folderCount; }
        }

        public int SubFolderCount
        {
            get { return m_subfolderCount; }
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
        /// Parameters map in order to the fields. fCount and sfCount are both int, so passing them
        /// in swapped order still compiles and stores the counts in the wrong properties.
        /// </summary>
        public OnEmptyFolderReadEventArgs(String uName, string hostName, string fName, string fPath, int fCount, int sfCount, string message, int percent)
        {
            m_userName = uName;
            m_IMAP_hostname = hostName;
            m_folderName = fName;
            m_folderPath = fPath;
            m_folderCount = fCount;
            m_subfolderCount = sfCount;
            m_message = message;
            m_percent = percent;
        }
    }

    /// <summary>
    /// Describes a failure while fetching one message: user, host, folder name and path, the
    /// Chilkat.Email involved, a percentage, and the error text and trace. All of them are
    /// read-only after construction.
    /// </summary>
    public class OnMailDownloadErrorEventArgs : EventArgs
    {
        private string m_userName;
        private string m_IMAPhostName;
        private string m_folderName;
        private string m_folderPath;
        /// <summary>
        /// Holds whatever Chilkat.Email the caller passed. The constructor does not check it, so
        /// EmailCLS can return null.
        /// </summary>
        private Chilkat.Email m_emailClass;
        private int m_percentageMail;
        private string m_message;
        private string m_stackTrace;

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

        /// <summary>
        /// Returned as given, with no range check.
        /// </summary>
        public int EmailPercent
        {
            get { return m_percentageMail; }
        }

        public string Message
        {
            get { return m_message; }
        }

        /// <summary>
        /// Filled only from the constructor's stackTrace argument. The class never reads it from an
        /// exception itself.
        /// </summary>
        public string StackTrace
        {
            get { return m_stackTrace; }
        }

        /// <summary>
        /// Arguments are assigned to fields in the same order as the parameter list.
        /// </summary>
        public OnMailDownloadErrorEventArgs(String userName, string IMAPhostName, string folderName, string folderPath, Chilkat.Email email, int percentageMail, string message, string stackTrace)
        {
            m_userName = userName;
            m_IMAPhostName = IMAPhostName;
            m_folderName = folderName;
            m_folderPath = folderPath;
            m_emailClass = email;
            m_percentageMail = percentageMail;
            m_message = message;
            m_stackTrace = stackTrace;
        }
    }
}
