using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GMailBackupLib;
using GMailBackupLib.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>BackupEmail as a caller uses it, against the seeded IMAP stand-in (stubs/imap).</summary>
    public class BackupEmailTests : IDisposable
    {
        internal const string User = "tester@example.com";
        internal const string Password = "secret";
        internal static readonly string[] InboxSubjects = { "Welcome to the team", "March report", "Summer plans", "Invoice November", "Meeting notes", "Holiday photos" };
        internal static readonly string[] AllSubjects = InboxSubjects.Concat(new[] { "Project plan", "Project review", "Newsletter September" }).ToArray();

        private readonly string m_dir = TempDir();

        public BackupEmailTests()
        {
            BackupEmail.stopDownloading(false);
        }

        internal static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "gmb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        private class Run
        {
            public readonly List<OnMailReadEventArgs> Mails = new List<OnMailReadEventArgs>();
            public readonly List<string> Empty = new List<string>();
            public readonly List<string> Completed = new List<string>();
            public readonly List<int> Progress = new List<int>();
            public BackupEmail Backup;

            public Run(string user, string dir, bool stopAfterFirstMail = false)
            {
                Backup = new BackupEmail(user, Password, 993, true, true, dir);
                Backup.OnMailReadEvent += (s, e) => { Mails.Add(e); if (stopAfterFirstMail) BackupEmail.stopDownloading(true); };
                Backup.OnEmptyFolderReadEvent += (s, e) => Empty.Add(e.FolderName);
                Backup.OnFolderReadEvent += (s, e) => { if (e.Message == "Completed") Completed.Add(e.FolderName); };
                Backup.OnProgressEvent += (s, e) => Progress.Add(e.Percent);
            }

            public string[] Subjects
            {
                get { return Mails.Select(m => m.EmailCLS.Subject).OrderBy(x => x).ToArray(); }
            }
        }

        [Fact]
        public void LogInAcceptsTheRightPasswordOnly()
        {
            Assert.True(new BackupEmail(User, Password, 993, true, true, m_dir).LogIn(DateTime.Now, DateTime.Now, true));

            var wrong = new BackupEmail(User, "wrong", 993, true, true, m_dir);
            OnLoginFailureEventArgs failure = null;
            wrong.OnLoginFailureEvent += (s, e) => failure = e;
            Assert.False(wrong.LogIn(DateTime.Now, DateTime.Now, true));
            Assert.Equal(User, failure.UserName);
        }

        [Fact]
        public void FullBackupReadsEveryMailOnceAndSkipsAllMail()
        {
            var run = new Run(User, m_dir);
            Assert.True(run.Backup.Start(DateTime.Now, DateTime.Now, true, "run1", 4, "FULL"));

            Assert.Equal(AllSubjects.OrderBy(x => x), run.Subjects);
            Assert.DoesNotContain(run.Mails, m => m.FolderName.StartsWith("[Gmail]/All Mail"));
            Assert.Contains("Empty", run.Empty);
            Assert.Contains("INBOX", run.Completed);
            Assert.Contains("Work/Projects", run.Completed);
            Assert.DoesNotContain("[Gmail]/All Mail", run.Completed);
            Assert.Contains(run.Progress, p => p > 0 && p < 100);
        }

        [Fact]
        public void RangeBackupReadsOnlyTheMailsInRange()
        {
            var run = new Run(User, m_dir);
            run.Backup.Start(new DateTime(2024, 3, 1), new DateTime(2025, 1, 1), true, "run1", 4, "RANGE");

            Assert.Equal(new[] { "Invoice November", "March report", "Newsletter September", "Project plan", "Summer plans" }, run.Subjects);
        }

        [Fact]
        public void HeadersOnlyRaisesNoMailEventAndProgressStaysWithin100()
        {
            var run = new Run("demo@example.com", m_dir);
            run.Backup.Start(DateTime.Now, DateTime.Now, false, "run1", 4, "FULL");

            Assert.Empty(run.Mails);
            Assert.NotEmpty(run.Progress);
            Assert.All(run.Progress, p => Assert.InRange(p, 0, 100));
        }

        [Fact]
        public void ResumeSkipsCompletedFoldersAndStartsAfterTheStoredCount()
        {
            var run = new Run(User, m_dir);
            var inProgress = new Hashtable { { "Work/Projects", 1 } };
            run.Backup.StartResume(DateTime.Now, DateTime.Now, true, "run1", 4, "FULL", inProgress, "INBOX,Archived newsletters of 2024/Sub");

            Assert.Equal(new[] { "Project review" }, run.Subjects);
        }

        [Fact]
        public void SaveEmlFromMSetWritesEmlFilesUnderTheRunFolder()
        {
            var backup = new BackupEmail(User, Password, 993, true, true, m_dir);
            backup.Start(new DateTime(2030, 1, 1), new DateTime(2030, 1, 2), true, "run1", 4, "RANGE");

            var imap = new Chilkat.Imap { Port = 993 };
            Assert.True(backup.ConnectToImapServer(ref imap, User, Password));
            imap.SelectMailbox("INBOX");
            var set = imap.Search("ALL", true);
            backup.SaveEmlFromMSet(imap, imap.FetchBundle(set), "Saved", User, Password, set);

            string folder = Path.Combine(m_dir, "Profile", User, "run1", "Saved");
            var files = Directory.GetFiles(folder, "*.eml").Select(Path.GetFileNameWithoutExtension).OrderBy(x => x);
            Assert.Equal(InboxSubjects.OrderBy(x => x), files);
        }

        [Fact]
        public void StopDownloadingEndsARunEarly()
        {
            var run = new Run(User, m_dir, stopAfterFirstMail: true);
            Assert.False(run.Backup.Start(DateTime.Now, DateTime.Now, true, "run1", 4, "FULL"));
            Assert.Single(run.Mails);
        }

        [Fact]
        public void FilterStringCoversAllRangeAndSameDay()
        {
            var backup = new BackupEmail(User, Password, 993, true, true, m_dir);
            var day = new DateTime(2024, 3, 5);
            Assert.Equal("ALL", backup.getFilterString(day, day.AddDays(4), "FULL"));
            Assert.Equal("SINCE 5-MAR-2024 BEFORE 9-MAR-2024", backup.getFilterString(day, day.AddDays(4), "RANGE"));
            Assert.Equal("SENTON 5-MAR-2024", backup.getFilterString(day, day, "INCREMENTAL"));
        }
    }
}
