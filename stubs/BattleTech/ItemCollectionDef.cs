// Stand-in for the game's item collection definition; FromCSV reads one entry per line, its id first.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class ItemCollectionDef
    {
        public class Entry
        {
            public string ID;
        }

        public List<Entry> Entries { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FromCSV(string csv)
        {
            Entries = csv.Split('\n').Where(line => line.Trim().Length > 0)
                .Select(line => new Entry { ID = line.Split(',')[0].Trim() }).ToList();
        }
    }
}
