// Stand-in for the game's HUD weapon panel: its weapon slots and the formats of the damage line.
using System.Collections.Generic;

namespace BattleTech.UI
{
    public class CombatHUDWeaponPanel
    {
        public List<CombatHUDWeaponSlot> WeaponSlots = new List<CombatHUDWeaponSlot>();
        public string HeatFormatString = "{0} + {1} HEAT";
        public string StructureFormatString = "{0} + {1} STRUCTURE";
    }
}
