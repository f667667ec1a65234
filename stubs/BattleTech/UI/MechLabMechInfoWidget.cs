// Stand-in for the game's mech lab info panel: the tonnage of the mech's armour and its labels.
using System.Linq;
using System.Runtime.CompilerServices;
using BattleTech.UI.TMProWrapper;

namespace BattleTech.UI
{
    public class MechLabMechInfoWidget
    {
        public float currentTonnage;

        public MechLabPanel mechLab;
        public LocalizableText totalTonnage = new LocalizableText();
        public UIColorRefTracker totalTonnageColor = new UIColorRefTracker();
        public LocalizableText remainingTonnage = new LocalizableText();
        public UIColorRefTracker remainingTonnageColor = new UIColorRefTracker();

        public void RefreshInfo()
        {
            CalculateTonnage();
        }

        // Standard armour: ARMOR_PER_TENTH_TON points weigh a tenth of a ton.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CalculateTonnage()
        {
            float armor = mechLab.LocationWidgets.Sum(w => w.currentArmor + w.currentRearArmor);
            currentTonnage = armor / (UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_TENTH_TON * 10);
        }
    }
}
