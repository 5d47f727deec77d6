// Stand-in for Chilkat.MessageSet (ChilkatDotNet2.dll): a list of message ids, UIDs unless a
// search by sequence number made it.
using System.Collections.Generic;

namespace Chilkat
{
    public class MessageSet
    {
        internal readonly List<int> Ids = new List<int>();

        public bool HasUids { get; internal set; } = true;

        public int Count
        {
            get { return Ids.Count; }
        }

        /// <summary>The id at the index, or -1 for an index outside the set.</summary>
        public int GetId(int index)
        {
            return index >= 0 && index < Ids.Count ? Ids[index] : -1;
        }

        public void InsertId(int id)
        {
            Ids.Add(id);
        }
    }
}
