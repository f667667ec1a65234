using HarmonyLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Example
{
    /// <summary>
    /// The game's mod loader, as far as the parts need it: for each part folder given, reads its
    /// mod.json, loads the DLL it names and calls its entry point with the folder and the Settings
    /// object as JSON text; then calls FinishedLoading where a part has one, and prints each
    /// part's entry point and the game methods its patches reach. A mod without an entry point
    /// (the CustomAmmoCategories replacement) is only loaded.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            List<string> loadOrder = new List<string>();
            List<KeyValuePair<string, Assembly>> parts = new List<KeyValuePair<string, Assembly>>();
            foreach (string folder in args)
            {
                string modDirectory = Path.GetFullPath(folder);
                JObject mod = JObject.Parse(File.ReadAllText(Path.Combine(modDirectory, "mod.json")));
                Assembly assembly = Assembly.LoadFrom(Path.Combine(modDirectory, (string)mod["DLL"]));
                string entryPoint = (string)mod["DLLEntryPoint"];
                if (entryPoint == null) continue;
                Type entryType = assembly.GetType(entryPoint.Substring(0, entryPoint.LastIndexOf('.')), true);
                entryType.GetMethod(entryPoint.Substring(entryPoint.LastIndexOf('.') + 1)).Invoke(null, new object[] { modDirectory, mod["Settings"]?.ToString() });
                loadOrder.Add((string)mod["Name"]);
                parts.Add(new KeyValuePair<string, Assembly>(entryPoint, assembly));
            }

            foreach (KeyValuePair<string, Assembly> part in parts)
            {
                Type entryType = part.Value.GetType(part.Key.Substring(0, part.Key.LastIndexOf('.')));
                entryType.GetMethod("FinishedLoading")?.Invoke(null, new object[] { loadOrder });
            }

            foreach (KeyValuePair<string, Assembly> part in parts)
            {
                Console.WriteLine(part.Key);
                foreach (MethodBase method in Harmony.GetAllPatchedMethods().OrderBy(m => m.DeclaringType.FullName + "." + m.Name))
                {
                    Patches patches = Harmony.GetPatchInfo(method);
                    if (patches.Prefixes.Concat(patches.Postfixes).Concat(patches.Transpilers).Concat(patches.Finalizers).Any(p => p.PatchMethod.DeclaringType.Assembly == part.Value))
                    {
                        Console.WriteLine("  patched: " + method.DeclaringType.FullName + "." + method.Name);
                    }
                }
            }
        }
    }
}
