// Stand-in for the game's HUD actor details panel: the ECM line.
using System.Runtime.CompilerServices;
using BattleTech.UI.TMProWrapper;
using UnityEngine;

namespace BattleTech.UI
{
    public class CombatHUDActorDetailsDisplay
    {
        public AbstractActor DisplayedActor;
        public GameObject ECMHolder = new GameObject();
        public LocalizableText ECMText = new LocalizableText();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshECMDisplay()
        {
            ECMHolder.SetActive(DisplayedActor != null && DisplayedActor.HasECMAbilityInstalled);
        }
    }
}
