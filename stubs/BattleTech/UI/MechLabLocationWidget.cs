// Stand-in for the game's mech lab location panel: the location's front and rear armour and their caps.
using System;
using System.Runtime.CompilerServices;

namespace BattleTech.UI
{
    public class MechLabLocationWidget
    {
        public float currentArmor;
        public float currentRearArmor;
        public float maxArmor;
        public float maxRearArmor;

        private LocationDef chassisLocationDef;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetData(LocationDef chassisLocationDef, LocationLoadoutDef loadout)
        {
            this.chassisLocationDef = chassisLocationDef;
            currentArmor = loadout.CurrentArmor;
            currentRearArmor = loadout.CurrentRearArmor;
            maxArmor = chassisLocationDef.MaxArmor;
            maxRearArmor = chassisLocationDef.MaxRearArmor;
        }

        public void ModifyArmor(bool isRearArmor, float amount = 0f, bool validate = true)
        {
            if (isRearArmor)
            {
                currentRearArmor += amount;
            }
            else
            {
                currentArmor += amount;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFrontArmorAdd()
        {
            ModifyArmor(false, Math.Min(ArmorStep, maxArmor - currentArmor));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFrontArmorSubtract()
        {
            ModifyArmor(false, -Math.Min(ArmorStep, currentArmor));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnRearArmorAdd()
        {
            ModifyArmor(true, Math.Min(ArmorStep, maxRearArmor - currentRearArmor));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnRearArmorSubtract()
        {
            ModifyArmor(true, -Math.Min(ArmorStep, currentRearArmor));
        }

        private static float ArmorStep => UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_STEP;
    }
}
