// Stand-in for the game's upgrade component definition; FromJSON reads a def's JSON text into it.
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace BattleTech
{
    public class UpgradeDef : MechComponentDef
    {
        public string BonusValueA { get; set; }
        public string BonusValueB { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FromJSON(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
