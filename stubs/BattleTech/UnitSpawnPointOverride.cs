// Stand-in for the game's spawn point override; its own picker takes the first listed unit that has every wanted tag and no excluded one.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using BattleTech.Data;
using HBS.Collections;

namespace BattleTech.Framework
{
    public class UnitSpawnPointOverride
    {
        public TagSet unitTagSet = new TagSet();
        public TagSet unitExcludedTagSet = new TagSet();
        public string selectedUnitDefId;
        public UnitType selectedUnitType;

        public bool IsUnitDefTagged { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestUnit(LoadRequest request, MetadataDatabase mdd, string lanceName, string lanceDefId, string unitName, int unitIndex, DateTime? currentDate, TagSet companyTags)
        {
            UnitDef_MDD unit = mdd.Units.FirstOrDefault(u => unitTagSet.All(u.Tags.Contains) && !unitExcludedTagSet.Any(u.Tags.Contains));
            if (unit == null) return;
            selectedUnitDefId = unit.UnitDefID;
            selectedUnitType = unit.UnitType;
            request.AddBlindLoadRequest(unit.UnitType == UnitType.Vehicle ? BattleTechResourceType.VehicleDef : BattleTechResourceType.MechDef, unit.UnitDefID, false);
        }
    }
}
