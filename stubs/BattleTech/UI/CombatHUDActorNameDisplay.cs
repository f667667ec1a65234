// Stand-in for the game's HUD actor name plate: the actor shown and its name text.
using System.Runtime.CompilerServices;
using BattleTech.UI.TMProWrapper;

namespace BattleTech.UI
{
    public class CombatHUDActorNameDisplay
    {
        public AbstractActor DisplayedActor;
        public LocalizableText NameText = new LocalizableText();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshInfo(VisibilityLevel visLevel)
        {
        }
    }
}
