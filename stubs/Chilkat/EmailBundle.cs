// Stand-in for Chilkat.EmailBundle (ChilkatDotNet2.dll): the mails one fetch returned, in order.
using System.Collections.Generic;

namespace Chilkat
{
    public class EmailBundle
    {
        private readonly List<Email> m_emails = new List<Email>();

        public int MessageCount
        {
            get { return m_emails.Count; }
        }

        /// <summary>The mail at the index, or null for an index outside the bundle.</summary>
        public Email GetEmail(int index)
        {
            return index >= 0 && index < m_emails.Count ? m_emails[index] : null;
        }

        internal void Add(Email email)
        {
            m_emails.Add(email);
        }
    }
}
