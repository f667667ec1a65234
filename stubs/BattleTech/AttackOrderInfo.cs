// Stand-in for the game's AI attack order: the target and the weapons to fire.
using System.Collections.Generic;

namespace BattleTech
{
    public class AttackOrderInfo : OrderInfo
    {
        public ICombatant TargetUnit { get; set; }
        public List<Weapon> Weapons { get; set; } = new List<Weapon>();
    }
}
