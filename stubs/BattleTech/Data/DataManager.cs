// Stand-in for the game's loaded definitions, and the load requests made of it.
using System;
using System.Collections.Generic;

namespace BattleTech.Data
{
    public class DataManager
    {
        public DictionaryStore<FactionDef> Factions = new DictionaryStore<FactionDef>();
        public DictionaryStore<MechComponentDef> ComponentDefs = new DictionaryStore<MechComponentDef>();
        public DictionaryStore<AmmunitionDef> AmmoDefs = new DictionaryStore<AmmunitionDef>();
        public readonly List<LoadRequest> LoadRequests = new List<LoadRequest>();

        public LoadRequest CreateLoadRequest(Action<LoadRequest> loadCompleteCallback = null, bool useCompression = false)
        {
            LoadRequest request = new LoadRequest();
            LoadRequests.Add(request);
            return request;
        }
    }
}
