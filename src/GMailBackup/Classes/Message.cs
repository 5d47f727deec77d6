/*
 * Holds the Gmail IMAP host name in a writable static field visible to this assembly.
 */
namespace GMailBackup.Classes
{
    static class Message
    {
        internal static string IMAP_SERVER_NAME = "imap.gmail.com";
    }
}
