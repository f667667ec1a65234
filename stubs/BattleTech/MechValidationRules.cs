// Stand-in for the game's mech-lab validation rules: error messages are collected by validation type.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BattleTech.Data;
using Localize;

namespace BattleTech
{
    public class MechValidationRules
    {
        /// <summary>
        /// Empty in this stub, so no ammo errors are ever added, unlike the game, which reports
        /// missing or unneeded ammo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ValidateMechHasAppropriateAmmo(DataManager dataManager, MechDef mechDef, MechValidationLevel validationLevel, WorkOrderEntry_MechLab baseWorkOrder, ref Dictionary<MechValidationType, List<Text>> errorMessages) { }

        public static bool MechComponentUnderMaintenance(MechComponentRef mechComponentRef, MechValidationLevel validationLevel, WorkOrderEntry_MechLab baseWorkOrder)
        {
            return baseWorkOrder != null && baseWorkOrder.components.Contains(mechComponentRef);
        }

        private static void AddErrorMessage(Dictionary<MechValidationType, List<Text>> errorMessages, MechValidationType type, Text message)
        {
            if (!errorMessages.ContainsKey(type)) errorMessages[type] = new List<Text>();
            errorMessages[type].Add(message);
        }
    }
}
