// Stand-in for Chilkat.Imap (ChilkatDotNet2.dll, not served by any registry): the members
// GMailBackupLib calls, done through MailKit. The host name the code names is replaced by the
// environment setting CHILKAT_IMAP_HOST when it is set, so runs reach a local IMAP server.
// Certificates are not verified, as with the library's default.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            LastErrorText = "UnlockComponent: this replacement has no licence to unlock.";
            return false;
        }

        public bool Connect(string hostname)
        {
            return Try(() =>
            {
                Disconnect();
                string host = Environment.GetEnvironmentVariable("CHILKAT_IMAP_HOST");
                m_client = new ImapClient();
                m_client.ServerCertificateValidationCallback = (s, c, h, e) => true;
                m_client.Connect(string.IsNullOrEmpty(host) ? hostname : host, Port,
                    Ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
            });
        }

        public bool Login(string login, string password)
        {
            return Try(() => m_client.Authenticate(login, password));
        }

        public bool Disconnect()
        {
            m_selected = null;
            if (m_client == null)
                return true;
            return Try(() => { if (m_client.IsConnected) m_client.Disconnect(true); m_client.Dispose(); m_client = null; });
        }

        /// <summary>Folders matching reference + pattern ('*' any text, '%' any text but the separator).</summary>
        public Mailboxes ListMailboxes(string reference, string wildcardedMailbox)
        {
            Mailboxes boxes = null;
            Try(() =>
            {
                var ns = m_client.PersonalNamespaces[0];
                string sep = Regex.Escape(ns.DirectorySeparator.ToString());
                string pattern = "^" + Regex.Escape((reference ?? "") + wildcardedMailbox)
                    .Replace(@"\*", ".*").Replace("%", "[^" + sep + "]*") + "$";
                var names = m_client.GetFolders(ns).Select(f => f.FullName)
                    .Where(n => Regex.IsMatch(n, pattern, RegexOptions.IgnoreCase)).ToList();
                boxes = new Mailboxes(names);
            });
            return boxes;
        }

        public bool SelectMailbox(string mailbox)
        {
            m_selected = null;
            return Try(() =>
            {
                var folder = (ImapFolder)m_client.GetFolder(mailbox);
                folder.Open(FolderAccess.ReadWrite);
                m_selected = folder;
            });
        }

        /// <summary>Sends the search text to the server as is; bUid chooses UIDs or sequence numbers.</summary>
        public MessageSet Search(string criteria, bool bUid)
        {
            MessageSet set = null;
            Try(() =>
            {
                IList<UniqueId> uids = Selected().Search(criteria).UniqueIds;
                set = new MessageSet { HasUids = bUid };
                if (bUid)
                    foreach (var uid in uids) set.InsertId((int)uid.Id);
                else
                    foreach (var s in Selected().Fetch(uids, MessageSummaryItems.UniqueId).OrderBy(s => s.Index))
                        set.InsertId(s.Index + 1);
            });
            return set;
        }

        public EmailBundle FetchHeaders(MessageSet messageSet)
        {
            EmailBundle bundle = null;
            Try(() =>
            {
                var items = MessageSummaryItems.UniqueId | MessageSummaryItems.Headers;
                var summaries = messageSet.HasUids
                    ? Selected().Fetch(Uids(messageSet), items)
                    : Selected().Fetch(Indexes(messageSet), items);
                bundle = new EmailBundle();
                foreach (int id in messageSet.Ids)
                {
                    var s = summaries.FirstOrDefault(m => (messageSet.HasUids ? (int)m.UniqueId.Id : m.Index + 1) == id);
                    if (s == null)
                        continue;
                    var mem = new MemoryStream();
                    s.Headers.WriteTo(mem);
                    bundle.Add(new Email(mem.ToArray()));
                }
            });
            return bundle;
        }

        public EmailBundle FetchBundle(MessageSet messageSet)
        {
            EmailBundle bundle = null;
            Try(() =>
            {
                bundle = new EmailBundle();
                foreach (int id in messageSet.Ids)
                    bundle.Add(Fetch(id, messageSet.HasUids));
            });
            return bundle;
        }

        public Email FetchSingle(int msgId, bool bUid)
        {
            Email email = null;
            Try(() => email = Fetch(msgId, bUid));
            return email;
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
            return set.Ids.Select(id => new UniqueId((uint)id)).ToList();
        }

        private static IList<int> Indexes(MessageSet set)
        {
            return set.Ids.Select(id => id - 1).ToList();
        }

        private bool Try(Action action)
        {
            try
            {
                action();
                LastErrorText = "";
                return true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return false;
            }
        }
    }
}
