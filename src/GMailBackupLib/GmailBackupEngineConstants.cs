/*
 * Internal constants for this assembly: product name, Gmail IMAP host, Chilkat unlock key, and
 * port 993 for IMAP over TLS.
 */
namespace GMailBackupLib
{
    class GmailBackupEngineConstants
    {
        internal const string PRODUCT_NAME = "PrinoVex GMail Backup";
        
        internal const string IMAP_SERVER_NAME = "imap.gmail.com";
        internal const string CHILKAT_UNLOCK_KEY = "YOUR_CHILKAT_UNLOCK_KEY";
        internal const int IMAP_SERVER_PORT = 993;
    }
}
