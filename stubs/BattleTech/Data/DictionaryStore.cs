// Stand-in for the game's store of loaded definitions by ID.
using System.Collections.Generic;

namespace BattleTech.Data
{
    public class DictionaryStore<T> : Dictionary<string, T>
    {
        public T Get(string id)
        {
            return this[id];
        }
    }
}
