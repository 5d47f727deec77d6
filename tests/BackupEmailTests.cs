using System;
using System.Collections.Generic;
using System.IO;
using GMailBackupLib;
using GMailBackupLib.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The library calls no program test reaches, against the seeded IMAP stand-in (stubs/imap).
    /// </summary>
    public class BackupEmailTests : IDisposable
    {
        internal const string User = "tester@example.com";
        internal const string Password = "secret";
        internal static readonly string[] AllSubjects = { "Holiday photos", "Invoice November", "March report", "Meeting notes", "Newsletter September", "Project plan", "Project review", "Summer plans", "Welcome to the team" };

        private readonly string m_dir = TempDir();
        private readonly List<OnMailReadEventArgs> m_mails = new List<OnMailReadEventArgs>();
        private readonly List<int> m_progress = new List<int>();

        public BackupEmailTests()
        {
            // stopDownloading is called on the type, so whatever it sets is shared by every test;
            // each test starts by passing false to it.
            BackupEmail.stopDownloading(false);
        }

        internal static string TempDir()
        {
            // The "N" format gives 32 hex digits with no dashes, so every call makes a new folder
            // that no other test writes into.
            string dir = Path.Combine(Path.GetTempPath(), "gmb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>The names of the .eml files under the folder, sorted.</summary>
        internal static string[] EmlNames(string folder)
        {
            // AllDirectories also counts files in subfolders, so with one file per mail the result
            // has one name per saved mail, and duplicates stay visible.
            string[] files = Directory.GetFiles(folder, "*.eml", SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++)
            {
                files[i] = Path.GetFileNameWithoutExtension(files[i]);
            }
            // An ordinal sort makes the result independent of the file system's listing order. It
            // matches arrays written in ordinal order, such as AllSubjects, and puts "Holiday
            // photos" before "Holiday photos_0" because a prefix sorts first.
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        private void onMailRead(object sender, OnMailReadEventArgs e)
        {
            m_mails.Add(e);
        }

        private void onProgress(object sender, OnProgressEventArgs e)
        {
            m_progress.Add(e.Percent);
        }

        [Fact]
        public void HeadersOnlyRaisesNoMailEventAndProgressStaysWithin100()
        {
            // The demo account is used with Start's third argument false. The test expects no
            // OnMailRead event at all, and every reported percent must lie between 0 and 100
            // inclusive.
            var backup = new BackupEmail("demo@example.com", Password, 993, true, true, m_dir);
            backup.OnMailReadEvent += new BackupEmail.OnMailReadEventHandler(this.onMailRead);
            backup.OnProgressEvent += new BackupEmail.OnProgressEventHandler(this.onProgress);
            backup.Start(DateTime.Now, DateTime.Now, false, "run1", 4, "FULL");

            Assert.Empty(m_mails);
            Assert.NotEmpty(m_progress);
            foreach (int percent in m_progress)
            {
                Assert.InRange(percent, 0, 100);
            }
        }

        [Fact]
        public void SaveEmlFromMSetWritesTheSetsMailsEachToAFileOfItsOwn()
        {
            var backup = new BackupEmail(User, Password, 993, true, true, m_dir);
            // Start runs first, over a range after all seeded mails. The "run1" passed here
            // reappears in the expected path below, although SaveEmlFromMSet is not given it, so
            // the run folder comes from this call.
            backup.Start(new DateTime(2030, 1, 1), new DateTime(2030, 1, 2), true, "run1", 4, "RANGE");

            var imap = new Chilkat.Imap { Port = 993 };
            Assert.True(backup.ConnectToImapServer(ref imap, User, Password));
            imap.SelectMailbox("INBOX");
            var set = imap.Search("SINCE 1-Jan-2025", true);
            backup.SaveEmlFromMSet(imap, imap.FetchBundle(set), "INBOX", User, Password, set);
            // The same set is saved twice into the same run folder. The expected names show the
            // second copy of each mail getting "_0" appended instead of replacing the first file.
            backup.SaveEmlFromMSet(imap, imap.FetchBundle(set), "INBOX", User, Password, set);

            // The layout is backup folder, "Profile", user, run folder, then mailbox. Only the two
            // mails the search finds are expected, each twice.
            Assert.Equal(new[] { "Holiday photos", "Holiday photos_0", "Meeting notes", "Meeting notes_0" }, EmlNames(Path.Combine(m_dir, "Profile", User, "run1", "INBOX")));
        }

        [Fact]
        public void FilterStringCoversAllRangeAndSameDay()
        {
            var backup = new BackupEmail(User, Password, 993, true, true, m_dir);
            var day = new DateTime(2024, 3, 5);
            // FULL ignores both dates and asks for every mail.
            Assert.Equal("ALL", backup.getFilterString(day, day.AddDays(4), "FULL"));
            // RANGE puts the end day itself after BEFORE, here four days after the start, with the
            // month in upper-case letters and no leading zero on the day.
            Assert.Equal("SINCE 5-MAR-2024 BEFORE 9-MAR-2024", backup.getFilterString(day, day.AddDays(4), "RANGE"));
            // INCREMENTAL keeps only the start's day: times of 9:00 and 17:00 on one day give a
            // single SENTON for that day.
            Assert.Equal("SENTON 5-MAR-2024", backup.getFilterString(day.AddHours(9), day.AddHours(17), "INCREMENTAL"));
        }
    }
}
