/*
 * Rewrites the IL of CombatHUDWeaponSlot.RefreshDisplayedWeapon at each point where it reads
 * SelectionType. ModSelType is the helper that the rewritten code calls to fold several selection
 * types into Melee.
 */
using BattleTech.UI;
using HarmonyLib;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace Extended_CE.NewTech
{
    [HarmonyPatch(typeof(CombatHUDWeaponSlot), "RefreshDisplayedWeapon")]
    class CombatHUDWeaponSlot_RefreshDisplayedWeapon
    {
        /// <summary>
        /// Returns Melee for FireJump, ChargeFullThrust, VstepForward, HullDown and DFASelect, and
        /// returns every other value unchanged.
        /// </summary>
        public static SelectionType ModSelType(SelectionType t)
        {
            if (t == SelectionType.FireJump || t == SelectionType.ChargeFullThrust || t == SelectionType.VstepForward || t == SelectionType.HullDown || t == SelectionType.DFASelect)
            {
                t = SelectionType.Melee;
            }
            return t;
        }

        /// <summary>
        /// Looks only at the instruction directly after a callvirt of get_SelectionType, because
        /// the flag is recomputed from every instruction. A constant 3 there is replaced by 6.
        /// Before a constant 1, a call to ModSelType is inserted, so the selection type on the
        /// stack is mapped before the comparison uses it.
        /// </summary>
        public static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> code)
        {
            var afterSelectionTypeGetter = false;
            foreach (var c in code)
            {
                if (afterSelectionTypeGetter && c.opcode == OpCodes.Ldc_I4_3)
                {
                    yield return new CodeInstruction(OpCodes.Ldc_I4_6);     //replace compared selection type 3 with 6
                    afterSelectionTypeGetter = false;
                    continue;
                }
                
                if (afterSelectionTypeGetter && c.opcode == OpCodes.Ldc_I4_1)
                {
                    yield return new CodeInstruction(OpCodes.Call, typeof(CombatHUDWeaponSlot_RefreshDisplayedWeapon).GetMethod("ModSelType"));
                }
                            
                afterSelectionTypeGetter = c.opcode == OpCodes.Callvirt && c.operand.ToString().Equals("BattleTech.UI.SelectionType get_SelectionType()");
                yield return c;
            }
        }
    }
}
