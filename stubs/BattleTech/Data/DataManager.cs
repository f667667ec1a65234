// Stand-in for the game's data manager: the loaded component and ammunition defs by id, and the load requests made.
using System;
using System.Collections.Generic;

namespace BattleTech.Data
{
    public class DataManager
    {
        public readonly Dictionary<string, MechComponentDef> ComponentDefs = new Dictionary<string, MechComponentDef>();
        public readonly Dictionary<string, AmmunitionDef> AmmoDefs = new Dictionary<string, AmmunitionDef>();
        public readonly List<LoadRequest> LoadRequests = new List<LoadRequest>();

        public LoadRequest CreateLoadRequest(Action<LoadRequest> loadCompleteCallback = null, bool useCompression = false)
        {
            LoadRequest request = new LoadRequest();
            LoadRequests.Add(request);
            return request;
        }
    }
}
