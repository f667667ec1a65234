using HarmonyLib;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using Xunit;

// Patches are process-wide: tests start parts one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts a part as the loader does: from its built folder, with the Settings object of its
    /// mod.json (changed by the test where it asks), after removing the part's earlier patches.
    /// </summary>
    public static class Mods
    {
        public static string Folder(string part)
        {
            string directory = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(directory, "Directory.Build.props"))) directory = Path.GetDirectoryName(directory);
            return Path.Combine(directory, "build", part);
        }

        public static JObject Settings(string part)
        {
            return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(Folder(part), "mod.json")))["Settings"];
        }

        public static void Unpatch(string harmonyId)
        {
            new Harmony(harmonyId).UnpatchAll(harmonyId);
        }

        /// <summary>
        /// Starts 002 afresh with its shipped settings, changed by the test where it asks.
        /// </summary>
        public static void StartExtendedCE(Action<JObject> change = null)
        {
            Unpatch("BEX.BattleTech.Extended_CE");
            JObject settings = Settings("Extended_CE");
            change?.Invoke(settings);
            Extended_CE.Core.Init(Folder("Extended_CE"), settings.ToString());
        }
    }
}
