// Plain stand-in for Redemption, Outlook's PST writer (a COM library for Windows only), with the
// members ExportManager calls. It writes no real PST: the store is a text file made at the path
// given, and each saved mail is appended to it after a line naming its folder path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Redemption
{
    public interface RDOSession
    {
        RDOPstStore LogonPstStore(string Path, int Format = 1, string DisplayName = null);
        void Logoff();
    }

    public class RDOSessionClass : RDOSession
    {
        public RDOPstStore LogonPstStore(string Path, int Format = 1, string DisplayName = null)
        {
            if (!File.Exists(Path))
                File.WriteAllText(Path, "Store: " + (DisplayName ?? System.IO.Path.GetFileNameWithoutExtension(Path)) + "\r\n");
            return new RDOPstStore(Path);
        }

        /// <summary>Nothing to release: the store file is opened only while a mail is appended.</summary>
        public void Logoff()
        {
        }
    }

    public class RDOPstStore
    {
        internal readonly string FilePath;

        internal RDOPstStore(string path)
        {
            FilePath = path;
            IPMRootFolder = new RDOFolder(this, null, "");
        }

        public RDOFolder IPMRootFolder { get; private set; }

        public void ValidateIPMTree()
        {
        }
    }

    public class RDOFolder
    {
        internal readonly RDOPstStore Store;
        internal readonly RDOFolder Parent;

        internal RDOFolder(RDOPstStore store, RDOFolder parent, string name)
        {
            Store = store;
            Parent = parent;
            Name = name;
            Folders = new RDOFolders(this);
            Items = new RDOItems(this);
        }

        public string Name { get; private set; }
        public RDOFolders Folders { get; private set; }
        public RDOItems Items { get; private set; }

        internal string FolderPath
        {
            get { return Parent == null ? "" : (Parent.Parent == null ? Name : Parent.FolderPath + "/" + Name); }
        }
    }

    public class RDOFolders : IEnumerable
    {
        private readonly RDOFolder m_owner;
        private readonly List<RDOFolder> m_folders = new List<RDOFolder>();

        internal RDOFolders(RDOFolder owner)
        {
            m_owner = owner;
        }

        /// <summary>Adds a child folder; throws when one of that name (any case) exists.</summary>
        public RDOFolder Add(string Name, object Type = null)
        {
            foreach (RDOFolder folder in m_folders)
            {
                if (string.Equals(folder.Name, Name, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException("A folder named " + Name + " already exists.");
            }
            RDOFolder child = new RDOFolder(m_owner.Store, m_owner, Name);
            m_folders.Add(child);
            return child;
        }

        public IEnumerator GetEnumerator()
        {
            return m_folders.GetEnumerator();
        }
    }

    public class RDOItems
    {
        private readonly RDOFolder m_owner;

        internal RDOItems(RDOFolder owner)
        {
            m_owner = owner;
        }

        public RDOMail Add(object Type = null)
        {
            return new RDOMail(m_owner);
        }
    }

    public class RDOMail
    {
        private readonly RDOFolder m_folder;
        private string m_mime;

        internal RDOMail(RDOFolder folder)
        {
            m_folder = folder;
        }

        public void Import(string Path, int Type)
        {
            m_mime = File.ReadAllText(Path);
        }

        public void Save()
        {
            File.AppendAllText(m_folder.Store.FilePath, "Folder: " + m_folder.FolderPath + "\r\n" + m_mime + "\r\n");
        }
    }
}
