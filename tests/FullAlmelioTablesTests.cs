/*
 * Checks how FullAlmelioTables picks a unit for a spawn point chosen by tags. The constructor
 * removes the part's earlier patches and then starts it from its build folder with its shipped
 * settings. Spawn turns a tag list into include and exclude sets, and Draw requests a unit 200
 * times at one date and keeps the distinct picks. The set shows which units can come up at that
 * date. Dated spawns draw from faction tables by date, while an undated spawn has its rarity tags
 * rewritten and the choice left to the game's database.
 */
using BattleTech;
using BattleTech.Data;
using BattleTech.Framework;
using HBS.Collections;
using System;
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class FullAlmelioTablesTests
    {
        public FullAlmelioTablesTests()
        {
            // Unpatching first keeps the patches from being applied a second time on top of those
            // from an earlier test.
            Mods.Unpatch("BEX.BattleTech.FullAlmelioTables");
            FullAlmelioTables.Core.Init(Mods.Folder("FullAlmelioTables"), Mods.Settings("FullAlmelioTables").ToString());
        }

        private static UnitSpawnPointOverride Spawn(params string[] tags)
        {
            UnitSpawnPointOverride spawn = new UnitSpawnPointOverride { IsUnitDefTagged = true };
            foreach (string tag in tags)
            {
                // A leading "!" marks an excluded tag, so "!unit_none_Davion" excludes
                // "unit_none_Davion".
                if (tag.StartsWith("!")) spawn.unitExcludedTagSet.Add(tag.Substring(1));
                else spawn.unitTagSet.Add(tag);
            }
            return spawn;
        }

        private static HashSet<string> Draw(UnitSpawnPointOverride spawn, DateTime date, LoadRequest request)
        {
            HashSet<string> drawn = new HashSet<string>();
            for (int i = 0; i < 200; i++)
            {
                // A new MetadataDatabase is passed on each request, and the same LoadRequest
                // collects every resource the picks ask for.
                spawn.RequestUnit(request, new MetadataDatabase(), "lance", "lanceDef", "unit", 0, date, new TagSet());
                // When nothing can be drawn the selected id is null, so the set holds only null,
                // as in the Catapult case.
                drawn.Add(spawn.selectedUnitDefId);
            }
            return drawn;
        }

        [Fact]
        public void DatedMechSpawnDrawsFromFactionTableByWeightAtDate()
        {
            UnitSpawnPointOverride spawn = Spawn("unit_mech", "unit_light", "!unit_none_Davion");
            LoadRequest request = new LoadRequest();

            // The Valkyrie only has weight from 3026.
            Assert.Equal(new HashSet<string> { "mechdef_locust_LCT-1V" }, Draw(spawn, new DateTime(3025, 6, 1), request));
            Assert.Equal(new HashSet<string> { "mechdef_locust_LCT-1V", "mechdef_valkyrie_VLK-QA" }, Draw(spawn, new DateTime(3030, 6, 1), request));
            Assert.Equal(UnitType.Mech, spawn.selectedUnitType);
            // The last entry in Requests is the MechDef of the most recent pick.
            Assert.Equal(new KeyValuePair<BattleTechResourceType, string>(BattleTechResourceType.MechDef, spawn.selectedUnitDefId), request.Requests[request.Requests.Count - 1]);

            // The Atlas stops in 3040 and returns in 3050, rising gradually in between.
            UnitSpawnPointOverride assault = Spawn("unit_mech", "unit_assault", "!unit_none_Davion");
            Assert.Equal(new HashSet<string> { "mechdef_atlas_AS7-D" }, Draw(assault, new DateTime(3045, 1, 1), request));
            // The Catapult has no weight after 3039: no unit is drawn.
            Assert.Equal(new HashSet<string> { null }, Draw(Spawn("unit_mech", "unit_heavy", "!unit_none_Davion"), new DateTime(3041, 1, 1), request));
        }

        [Fact]
        public void DatedVehicleSpawnDrawsFromFactionVehicleTable()
        {
            UnitSpawnPointOverride spawn = Spawn("unit_vehicle", "unit_medium", "!unit_none_Davion");
            LoadRequest request = new LoadRequest();

            Assert.Equal(new HashSet<string> { "vehicledef_VEDETTE" }, Draw(spawn, new DateTime(3030, 1, 1), request));
            Assert.Equal(UnitType.Vehicle, spawn.selectedUnitType);
            Assert.Equal(BattleTechResourceType.VehicleDef, request.Requests[0].Key);
        }

        [Fact]
        public void UndatedSpawnRewritesRarityTagsToVehicleTableAndGameChooses()
        {
            // Both the common and the rare Davion tags are rewritten, whether they are included or
            // excluded.
            UnitSpawnPointOverride spawn = Spawn("unit_vehicle", "unit_common_Davion", "!unit_none_Davion", "!unit_rare_Davion");
            MetadataDatabase mdd = new MetadataDatabase();
            mdd.Units.Add(new UnitDef_MDD { UnitDefID = "vehicledef_other", UnitType = UnitType.Vehicle, Tags = new TagSet(new[] { "unit_vehicle", "unit_common_Davion" }) });
            mdd.Units.Add(new UnitDef_MDD { UnitDefID = "vehicledef_table", UnitType = UnitType.Vehicle, Tags = new TagSet(new[] { "unit_vehicle", "unit_common_davionvehicles" }) });

            // A null date makes this spawn undated.
            spawn.RequestUnit(new LoadRequest(), mdd, "lance", "lanceDef", "unit", 0, null, new TagSet());

            // "unit_common_Davion" becomes "unit_common_davionvehicles".
            Assert.Equal(new[] { "unit_vehicle", "unit_common_davionvehicles" }, spawn.unitTagSet);
            Assert.Equal(new[] { "unit_none_Davion", "unit_rare_davionvehicles" }, spawn.unitExcludedTagSet);
            // vehicledef_table is chosen because its tags match the rewritten set, while
            // vehicledef_other still carries the old tag.
            Assert.Equal("vehicledef_table", spawn.selectedUnitDefId);

            // A faction without a vehicle table keeps its tags.
            UnitSpawnPointOverride liao = Spawn("unit_vehicle", "unit_common_Liao", "!unit_none_Liao");
            // Liao has no vehicle table, so its tags are left as they were.
            liao.RequestUnit(new LoadRequest(), new MetadataDatabase(), "lance", "lanceDef", "unit", 0, null, new TagSet());
            Assert.Equal(new[] { "unit_vehicle", "unit_common_Liao" }, liao.unitTagSet);
        }
    }
}
