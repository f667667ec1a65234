using BattleTech;
using BattleTech.UI;
using System;
using UnityEngine;
using static Extended_CE.BTComponents;

namespace Extended_CE.Functionality
{
    /// <summary>
    /// Tabletop walk and run movement, patched by Core when UsingRunMovementRules is on. The
    /// game's sprint is the run (TTGrognard names it RUN): a move after which the mech may still
    /// fire. Walk and run penalties are the to-hit constants TTGrognard sets (+1 walk, +1 more
    /// for a run), and the evasion a move earns follows its moving-target distances.
    /// </summary>
    public static class RunRules
    {
        /// <summary>
        /// The position the last to-hit computation or firing tooltip fired from, set by
        /// BTComponents before each one.
        /// </summary>
        public static Vector3 firingPosition;

        /// <summary>
        /// Postfix of MoveStatusPreview.DisplayPreviewStatus: names the previewed move WALK or RUN
        /// with its moved-self penalty. A mech whose pilot has T8A and that fires where it stands
        /// before moving takes the previous turn's penalty instead. While CanUseFocusedBalance is
        /// set (P8), the penalty is 1 less, down to 0.
        /// </summary>
        public static void MoveStatusPreview_DisplayPreviewStatus_Postfix(MoveStatusPreview __instance, AbstractActor actor, MoveType moveType)
        {
            if (moveType != MoveType.Walking && moveType != MoveType.Sprinting) { return; }
            var toHit = actor.Combat.Constants.ToHit;
            // TTGrognard gives every weight class the same walk penalty.
            float penalty = toHit.ToHitSelfWalkMedium;
            if (moveType == MoveType.Sprinting) { penalty += toHit.ToHitSelfSprinted; }

            if (!actor.HasMovedThisRound && Vector3.Distance(actor.CurrentPosition, firingPosition) <= 0.1f && MechTTRuleInfo.MechTTStatStore.ContainsKey(actor.uid))
            {
                Pilot pilot = actor.GetPilot();
                if (pilot != null && pilot.Abilities != null)
                {
                    foreach (Ability a in pilot.Abilities)
                    {
                        if (a.Def.Description.Id == "AbilityDefT8A")
                        {
                            penalty = MechTTRuleInfo.MechTTStatStore[actor.uid].PreviousTurnMoveMalus;
                        }
                    }
                }
            }

            if (actor.StatCollection.GetValue<bool>("CanUseFocusedBalance"))
            {
                penalty = Math.Max(0f, penalty - 1f);
            }
            __instance.MoveTypeText.SetText(string.Format("{0} {1:+0;-0}", moveType == MoveType.Sprinting ? "RUN" : "WALK", penalty), Array.Empty<object>());
        }

        /// <summary>
        /// Postfix of Mech.OnSprintComplete: the mech may still fire after a run; the sprint the
        /// game records gives that fire the run penalty. The run penalty is kept for the next
        /// turn. It runs after the walk prefix below, so a sprint that also completes as a move
        /// keeps the run penalty.
        /// </summary>
        public static void Mech_OnSprintComplete_PostFix(Mech __instance)
        {
            __instance.CanFireAfterSprint = true;
            var toHit = __instance.Combat.Constants.ToHit;
            MechTTRuleInfo.MechTTStatStore[__instance.uid].PreviousTurnMoveMalus = toHit.ToHitSelfWalkMedium + toHit.ToHitSelfSprinted;
        }

        /// <summary>
        /// Prefix of Mech.OnMoveComplete: the walk penalty is kept for the next turn.
        /// </summary>
        public static void Mech_OnMoveComplete_Prefix(Mech __instance)
        {
            MechTTRuleInfo.MechTTStatStore[__instance.uid].PreviousTurnMoveMalus = __instance.Combat.Constants.ToHit.ToHitSelfWalkMedium;
        }

        /// <summary>
        /// Prefix of Mech.GetEvasivePipsResult, replacing it: one pip for each moving-target
        /// distance the move reaches, whether walked, run or jumped. At a hex of 30 that is 1 pip
        /// from 61 (3 hexes) up to 6 from 721 (25 hexes).
        /// </summary>
        public static bool Mech_GetEvasivePipsResult_PreFix(Mech __instance, ref int __result, float distMoved)
        {
            int pips = 0;
            foreach (float distance in __instance.Combat.Constants.ToHit.ToHitMovingTargetDistances)
            {
                if (distMoved >= distance) { pips++; }
            }
            __result = pips;
            return false;
        }
    }
}
