// Stand-in for Chilkat.Email (ChilkatDotNet2.dll): one fetched mail (or its headers), parsed by MimeKit.
using System;
using System.IO;
using System.Text;
using MimeKit;

namespace Chilkat
{
    public class Email
    {
        private readonly byte[] m_mime;
        private readonly MimeMessage m_message;

        internal Email(byte[] mime)
        {
            m_mime = mime;
            m_message = MimeMessage.Load(new MemoryStream(mime));
        }

        /// <summary>"" when the mail has no subject.</summary>
        public string Subject
        {
            get { return m_message.Subject ?? ""; }
        }

        public DateTime EmailDate
        {
            get { return m_message.Date.LocalDateTime; }
        }

        public string GetMime()
        {
            return Encoding.UTF8.GetString(m_mime);
        }
    }
}
