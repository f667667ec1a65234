// Stand-in for the game's pilot ability.
namespace BattleTech
{
    public class Ability
    {
        public AbilityDef Def { get; }

        public Ability(AbilityDef def)
        {
            Def = def;
        }
    }
}
