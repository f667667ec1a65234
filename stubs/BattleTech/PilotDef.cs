// Stand-in for the game's pilot definition.
using System.Collections.Generic;

namespace BattleTech
{
    public class PilotDef
    {
        public List<AbilityDef> AbilityDefs { get; set; } = new List<AbilityDef>();
    }
}
