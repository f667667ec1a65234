using HarmonyLib;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace FullAlmelioTables
{
    public static class Core
    {
        public static ModSettings Settings;
        public static AlmelioTables almelioTables;

        public static void Init(string modDir, string settings)
        {
            var harmony = new Harmony("BEX.BattleTech.FullAlmelioTables");
            harmony.PatchAll(Assembly.GetExecutingAssembly());

            // read settings
            try
            {
                Settings = JsonConvert.DeserializeObject<ModSettings>(settings) ?? new ModSettings();
            }
            catch (Exception)
            {
                Settings = new ModSettings();
            }

            almelioTables = new AlmelioTables(Path.Combine(modDir, "UnitTables.json"));
        }
    }

    public class ModSettings
    {
        /// <summary>
        /// Faction key (as in the "unit_none_" tags) to the tables that faction uses.
        /// </summary>
        public Dictionary<string, UnitTableReference> UnitTableReferences = new Dictionary<string, UnitTableReference>();
        /// <summary>
        /// Rarity tag prefixes, each followed by a faction key in the spawn's tags.
        /// </summary>
        public List<string> VehicleRarityTagCollection = new List<string>();
    }

    public class UnitTableReference
    {
        /// <summary>
        /// The name of the faction's vehicle table.
        /// </summary>
        public string Vehicles;
    }
}
