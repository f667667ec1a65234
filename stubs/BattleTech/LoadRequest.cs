// Stand-in for the game's resource loading and unit database: requests are recorded, units are listed with their tags.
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
