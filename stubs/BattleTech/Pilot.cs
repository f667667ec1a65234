// Stand-in for the game's pilot: skills, experience, injuries and abilities.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class Pilot
    {
        public PilotDef pilotDef;
        public StatCollection StatCollection { get; } = new StatCollection();
        public List<Ability> Abilities { get; private set; } = new List<Ability>();
        public int Gunnery { get; set; }
        public int Piloting { get; set; }
        public int Health { get; set; }
        public int Injuries { get; private set; }
        public int TotalXP { get; set; }
        public int UnspentXP { get { return StatCollection.GetValue<int>("ExperienceUnspent"); } }
        public bool IsIncapacitated { get { return Injuries >= Health; } }

        public void InjurePilot(string sourceID, int stackItemUID, int dmg, DamageType damageType, Weapon sourceWeapon, AbstractActor source)
        {
            Injuries += dmg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitAbilities()
        {
            Abilities = pilotDef.AbilityDefs.Select(def => new Ability(def)).ToList();
        }
    }
}
