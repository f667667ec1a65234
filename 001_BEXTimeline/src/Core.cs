using HarmonyLib;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BEXTimeline
{
    public static class Core
    {
        public static ModSettings Settings;

        public static void Init(string modDir, string settings)
        {
            var harmony = new Harmony("BEX.BattleTech.BEXTimeline");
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
            Settings.modDirectory = modDir;
        }
    }

    public class ModSettings
    {
        /// <summary>
        /// The part's folder, where UnitSettings.json and the log file are.
        /// </summary>
        public string modDirectory;
        /// <summary>
        /// Corporations by faction ID; the values are the faction names the system panel leaves out.
        /// </summary>
        public Dictionary<string, string> AddCorporation = new Dictionary<string, string>();
        /// <summary>
        /// Regional pirate faction names to their map position, as [x, y].
        /// </summary>
        public Dictionary<string, float[]> PiratePositions = new Dictionary<string, float[]>();
    }
}
