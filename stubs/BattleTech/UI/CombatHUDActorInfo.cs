// Stand-in for the game's HUD actor info panel: the actor shown and its evasion line.
using System.Runtime.CompilerServices;
using BattleTech.UI.TMProWrapper;

namespace BattleTech.UI
{
    public class CombatHUDActorInfo
    {
        public AbstractActor DisplayedActor;
        public LocalizableText EvasiveText = new LocalizableText();

        // Shows the actor's evasion pips.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshEvasiveDisplay()
        {
            if (DisplayedActor != null)
            {
                EvasiveText.SetText("{0}", DisplayedActor.EvasivePipsCurrent);
            }
        }
    }
}
