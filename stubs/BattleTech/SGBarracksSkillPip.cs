// Stand-in for the game's barracks skill pip, which shows one pilot ability.
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class SGBarracksSkillPip
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(AbilityDef ability) { }
    }
}
