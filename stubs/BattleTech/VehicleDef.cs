// Stand-in for the game's vehicle definition; FromJSON reads a def's JSON text into it.
using System.Runtime.CompilerServices;
using BattleTech.Data;
using HBS.Collections;
using Newtonsoft.Json;

namespace BattleTech
{
    public class VehicleDef
    {
        public TagSet VehicleTags { get; set; } = new TagSet();
        public VehicleComponentRef[] Inventory { get; set; }

        [JsonIgnore]
        public DataManager DataManager { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FromJSON(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
