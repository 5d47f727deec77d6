// Stand-in for Chilkat.Imap (ChilkatDotNet2.dll, not served by any registry): the members
// GMailBackupLib calls, done through MailKit. The host name the code names is replaced by the
// environment setting CHILKAT_IMAP_HOST when it is set, so runs reach a local IMAP server.
// Certificates are not verified, as with the library's default.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace Chilkat
{
    public class Imap
    {
        private ImapClient m_client;
        private ImapFolder m_selected;

        public int Port { get; set; } = 143;
        public bool Ssl { get; set; }
        public string LastErrorText { get; private set; } = "";

        /// <summary>There is no licence to unlock in this replacement: it unlocks nothing and says so.</summary>
        public bool UnlockComponent(string unlockCode)
        {
            // The real Chilkat UnlockComponent returns true when it accepts the code. This stub
            // returns false for every code and leaves a fixed message in LastErrorText.
            LastErrorText = "UnlockComponent: this replacement has no licence to unlock.";
            return false;
        }

        public bool Connect(string hostname)
        {
            try
            {
                Disconnect();
                string host = Environment.GetEnvironmentVariable("CHILKAT_IMAP_HOST");
                m_client = new ImapClient();
                m_client.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptCertificate);
                m_client.Connect(string.IsNullOrEmpty(host) ? hostname : host, Port,
                    Ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
                return Succeeded();
            }
            catch (Exception ex)
            {
                return Failed(ex);
            }
        }

        private static bool AcceptCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return true;
        }

        public bool Login(string login, string password)
        {
            try
            {
                m_client.Authenticate(login, password);
                return Succeeded();
            }
            catch (Exception ex)
            {
                return Failed(ex);
            }
        }

        public bool Disconnect()
        {
            m_selected = null;
            if (m_client == null)
                return true;
            try
            {
                if (m_client.IsConnected)
                    m_client.Disconnect(true);
                m_client.Dispose();
                m_client = null;
                return Succeeded();
            }
            catch (Exception ex)
            {
                return Failed(ex);
            }
        }

        /// <summary>Folders matching reference + pattern ('*' any text, '%' any text but the separator).</summary>
        public Mailboxes ListMailboxes(string reference, string wildcardedMailbox)
        {
            try
            {
                var ns = m_client.PersonalNamespaces[0];
                string sep = Regex.Escape(ns.DirectorySeparator.ToString());
                string pattern = "^" + Regex.Escape((reference ?? "") + wildcardedMailbox)
                    .Replace(@"\*", ".*").Replace("%", "[^" + sep + "]*") + "$";
                var names = new List<string>();
                foreach (var folder in m_client.GetFolders(ns))
                {
                    // Matching happens here, ignoring case, on all folders of the first personal
                    // namespace, whereas the real Chilkat ListMailboxes sends an IMAP LIST and
                    // leaves the matching to the server.
                    if (Regex.IsMatch(folder.FullName, pattern, RegexOptions.IgnoreCase))
                        names.Add(folder.FullName);
                }
                Succeeded();
                return new Mailboxes(names);
            }
            catch (Exception ex)
            {
                Failed(ex);
                return null;
            }
        }

        public bool SelectMailbox(string mailbox)
        {
            m_selected = null;
            try
            {
                var folder = (ImapFolder)m_client.GetFolder(mailbox);
                folder.Open(FolderAccess.ReadWrite);
                m_selected = folder;
                return Succeeded();
            }
            catch (Exception ex)
            {
                return Failed(ex);
            }
        }

        /// <summary>Sends the search text to the server as is; bUid chooses UIDs or sequence numbers.</summary>
        public MessageSet Search(string criteria, bool bUid)
        {
            try
            {
                IList<UniqueId> uids = Selected().Search(criteria).UniqueIds;
                var set = new MessageSet { HasUids = bUid };
                if (bUid)
                {
                    foreach (var uid in uids)
                        set.InsertId((int)uid.Id);
                }
                else
                {
                    var indexes = new List<int>();
                    foreach (var summary in Selected().Fetch(uids, MessageSummaryItems.UniqueId))
                        indexes.Add(summary.Index);
                    indexes.Sort();
                    foreach (int index in indexes)
                        set.InsertId(index + 1);
                }
                Succeeded();
                return set;
            }
            catch (Exception ex)
            {
                Failed(ex);
                return null;
            }
        }

        public EmailBundle FetchHeaders(MessageSet messageSet)
        {
            try
            {
                var items = MessageSummaryItems.UniqueId | MessageSummaryItems.Headers;
                var summaries = messageSet.HasUids
                    ? Selected().Fetch(Uids(messageSet), items)
                    : Selected().Fetch(Indexes(messageSet), items);
                var byId = new Dictionary<int, IMessageSummary>();
                foreach (var summary in summaries)
                    byId[messageSet.HasUids ? (int)summary.UniqueId.Id : summary.Index + 1] = summary;
                var bundle = new EmailBundle();
                foreach (int id in messageSet.Ids)
                {
                    if (!byId.ContainsKey(id))
                        continue;
                    var mem = new MemoryStream();
                    byId[id].Headers.WriteTo(mem);
                    bundle.Add(new Email(mem.ToArray()));
                }
                Succeeded();
                return bundle;
            }
            catch (Exception ex)
            {
                Failed(ex);
                return null;
            }
        }

        public EmailBundle FetchBundle(MessageSet messageSet)
        {
            try
            {
                var bundle = new EmailBundle();
                foreach (int id in messageSet.Ids)
                    bundle.Add(Fetch(id, messageSet.HasUids));
                Succeeded();
                return bundle;
            }
            catch (Exception ex)
            {
                Failed(ex);
                return null;
            }
        }

        public Email FetchSingle(int msgId, bool bUid)
        {
            try
            {
                Email email = Fetch(msgId, bUid);
                Succeeded();
                return email;
            }
            catch (Exception ex)
            {
                Failed(ex);
                return null;
            }
        }

        private Email Fetch(int id, bool bUid)
        {
            using (var stream = bUid ? Selected().GetStream(new UniqueId((uint)id)) : Selected().GetStream(id - 1))
            {
                var mem = new MemoryStream();
                stream.CopyTo(mem);
                return new Email(mem.ToArray());
            }
        }

        private ImapFolder Selected()
        {
            if (m_selected == null)
                throw new InvalidOperationException("No mailbox is selected.");
            return m_selected;
        }

        private static IList<UniqueId> Uids(MessageSet set)
        {
            var uids = new List<UniqueId>();
            foreach (int id in set.Ids)
                uids.Add(new UniqueId((uint)id));
            return uids;
        }

        private static IList<int> Indexes(MessageSet set)
        {
            var indexes = new List<int>();
            foreach (int id in set.Ids)
                indexes.Add(id - 1);
            return indexes;
        }

        private bool Succeeded()
        {
            LastErrorText = "";
            return true;
        }

        private bool Failed(Exception ex)
        {
            LastErrorText = ex.Message;
            return false;
        }
    }
}
