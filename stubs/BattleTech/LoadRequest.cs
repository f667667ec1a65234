// Stand-in for the game's resource loading and unit database: requests are recorded, units are listed with their tags.
using System;
using System.Collections.Generic;
using HBS.Collections;

namespace BattleTech.Data
{
    public class LoadRequest
    {
        public readonly List<KeyValuePair<BattleTechResourceType, string>> Requests = new List<KeyValuePair<BattleTechResourceType, string>>();

        public void AddBlindLoadRequest(BattleTechResourceType resourceType, string identifier, bool? allowRequestStacking = false)
        {
            Requests.Add(new KeyValuePair<BattleTechResourceType, string>(resourceType, identifier));
        }

        public void AddLoadRequest<T>(BattleTechResourceType resourceType, string identifier, Action<string, T> loadSuccess, bool filterByOwnership = false)
        {
            Requests.Add(new KeyValuePair<BattleTechResourceType, string>(resourceType, identifier));
        }

        /// <summary>
        /// Empty in this stub, so nothing loads and loadSuccess never runs, unlike the game, which
        /// loads queued resources and calls back.
        /// </summary>
        public void ProcessRequests(uint maxRequests = 0) { }
    }

    public class UnitDef_MDD
    {
        public string UnitDefID;
        public UnitType UnitType;
        public TagSet Tags = new TagSet();
    }

    public class MetadataDatabase
    {
        public readonly List<UnitDef_MDD> Units = new List<UnitDef_MDD>();
    }
}
