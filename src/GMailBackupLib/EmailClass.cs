namespace GMailBackupLib.EmailBackupItems
{
    /// <summary>
    /// Holds one mail read from the server; the email may be null.
    /// </summary>
    public class EmailClass
    {
        private Chilkat.Email m_email;

        public Chilkat.Email Email
        {
            get { return m_email; }
        }

        public EmailClass(Chilkat.Email email)
        {
            m_email = email;
        }
    }
}
