using BattleTech;
using HarmonyLib;
using System;

namespace Extended_CE
{
    public static class AdditionalEffectStats
    {
        [HarmonyPatch(typeof(AbstractActor), "InitEffectStats")]
        public static class AbstractActor_InitEffectStats
        {
            public static void Prefix(AbstractActor __instance)
            {
                // Added in the prefix so these statistics exist before the game's InitEffectStats
                // runs and anything reads them.
                __instance.StatCollection.AddStatistic("HalfHeatMovementPenalties", false);
                __instance.StatCollection.AddStatistic("LeftArm.Accuracy", 0.0f);
                __instance.StatCollection.AddStatistic("RightArm.Accuracy", 0.0f);
                __instance.StatCollection.AddStatistic("MoraleBonusGainStackable", 0);
                __instance.StatCollection.AddStatistic("CanUseFocusedBalance", false);
            }
            private static void Postfix(AbstractActor __instance)
            {
                try
                {
                    //install the new max evasive pips cap in non-run rule mode; this can always be behind the latter because you cant enable it outside of non-run movement rule
                    if (Core.Settings.UsingRunMovementRules == false)
                    {
                        // Removing first lets the value be replaced with 4 rather than kept at the
                        // game's default.
                        __instance.StatCollection.RemoveStatistic("MaxEvasivePips");
                        __instance.StatCollection.AddStatistic("MaxEvasivePips", 4);
                    }
                }
                catch (System.Exception e)
                {
                    Logger.Error(e);
                }
            }
        }

        [HarmonyPatch(typeof(AbstractActor), "OnActivationBegin")]
        public static class AbstractActor_OnActivationBegin
        {
            /// <summary>
            /// The patch targets AbstractActor, so the parameter takes any unit that begins its
            /// activation.
            /// </summary>
            public static void Postfix(AbstractActor __instance)
            {
                Pilot pilot = __instance.GetPilot();
                if (pilot != null && pilot.Abilities != null)
                {
                    foreach (BattleTech.Ability a in pilot.Abilities)
                    {
                        if (a.Def.Description.Id == "AbilityDefP8")
                        {
                            //present enable for UI workings check
                            __instance.StatCollection.Set("CanUseFocusedBalance", true);
                            break;
                        }
                    }
                }
            }
        }
    }
}
