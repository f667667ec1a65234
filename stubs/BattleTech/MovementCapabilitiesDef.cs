// Stand-in for the game's movement definition; FromJSON reads a def's JSON text into it.
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace BattleTech
{
    public class MovementCapabilitiesDef
    {
        public DescriptionDef Description { get; set; } = new DescriptionDef();
        public float MaxWalkDistance { get; set; }
        public float MaxSprintDistance { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FromJSON(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
