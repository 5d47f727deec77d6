namespace GMailBackup.Common
{
    /// <summary>
    /// State shared by the screens and the running backup.
    /// </summary>
    internal static class ObjectHolder
    {
        internal static int PROFILEID;
        internal static string PROFILENAME;
        internal static int MAILSAVEDCOUNT;
        internal static int ERRORCOUNT;

        // The backup being run (or the one whose report is shown).
        internal static int LOGHISTORYID;
        internal static volatile bool ISBACKUPRUNNING;
        internal static bool ISLOGINFAILED;
        internal static bool ISDEMOLIMIT;
        internal static bool ISINTERRUPTED;
        internal static string BACKUPLOCATION;
        internal static string CURRENTFOLDER;
        internal static string STATUSMESSAGE;
        internal static int PERCENT;
    }
}
