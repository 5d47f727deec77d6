// Stand-in for Chilkat.Mailboxes (ChilkatDotNet2.dll): the folder names a LIST returned.
using System.Collections.Generic;

namespace Chilkat
{
    public class Mailboxes
    {
        private readonly List<string> m_names;

        internal Mailboxes(List<string> names)
        {
            m_names = names;
        }

        public int Count
        {
            get { return m_names.Count; }
        }

        public string GetName(int index)
        {
            return index >= 0 && index < m_names.Count ? m_names[index] : null;
        }
    }
}
