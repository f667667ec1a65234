using BattleTech;
using BattleTech.UI;
using System;
using System.Globalization;
using System.Linq;

namespace Extended_CE.Functionality
{
    /// <summary>
    /// Sticky evasion, patched by Core when UseEvasiveRework is on. The penalty a unit's movement
    /// earned is kept on it as the STICKY EVASION chip (BEXStatusEffects.EvasionToHitEffect, its
    /// value in the chip's modValue), so attacks that strip its evasion leave the penalty in place.
    /// Only Unsteady or Knocked down removes it.
    /// </summary>
    public static class EvasiveRework
    {
        /// <summary>
        /// Postfix of ToHit.GetTargetSpeedModifier. A higher value than the chip holds replaces
        /// the chip. The chip's ToHitThisActor carries the penalty, so the speed modifier itself
        /// is 0. An unsteady or prone target loses its chip and keeps the game's own value.
        /// </summary>
        public static void ToHit_GetTargetSpeedModifier(ref float __result, ICombatant target, CombatGameState ___combat)
        {
            AbstractActor actor = target as AbstractActor;
            if (actor == null) { return; }

            Effect sticky = StickyEvasion(___combat, actor);
            if (actor.IsUnsteady || actor.IsProne)
            {
                if (sticky != null) { ___combat.EffectManager.CancelEffect(sticky, true); }
                return;
            }

            float kept = sticky == null ? 0f : Penalty(sticky);
            if (__result > kept)
            {
                // An active effect's value is not changed in place, so the chip is recreated.
                if (sticky != null) { ___combat.EffectManager.CancelEffect(sticky, true); }
                EffectData chip = BEXStatusEffects.EvasionToHitEffect;
                chip.statisticData.modValue = __result.ToString(CultureInfo.InvariantCulture);
                ___combat.EffectManager.CreateEffect(chip, "StickyEvasionToHitEffect", UnityEngine.Random.Range(1, int.MaxValue), actor, actor, default(WeaponHitInfo), 0, false);
            }
            __result = 0f;
        }

        /// <summary>
        /// Postfix of CombatHUDActorNameDisplay.RefreshInfo(VisibilityLevel): adds the chip, as
        /// "STICKY EVASION +n", after the unit's name.
        /// </summary>
        public static void CombatHUDActorNameDisplay_RefreshInfo_Postfix(CombatHUDActorNameDisplay __instance)
        {
            AbstractActor actor = __instance.DisplayedActor;
            if (actor == null) { return; }
            Effect sticky = StickyEvasion(actor.Combat, actor);
            if (sticky != null)
            {
                __instance.NameText.AppendTextAndRefresh(string.Format(" {0} {1:+0;-0}", sticky.EffectData.Description.Name, Penalty(sticky)), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Postfix of CombatHUDActorInfo.RefreshEvasiveDisplay: the evasive display shows the
        /// chip, as "STICKY EVASION +n", in place of the evasion attacks have stripped.
        /// </summary>
        public static void CombatHUDActorInfo_RefreshEvasiveDisplay_Postfix(CombatHUDActorInfo __instance)
        {
            AbstractActor actor = __instance.DisplayedActor;
            if (actor == null) { return; }
            Effect sticky = StickyEvasion(actor.Combat, actor);
            if (sticky != null)
            {
                __instance.EvasiveText.SetText(string.Format("{0} {1:+0;-0}", sticky.EffectData.Description.Name, Penalty(sticky)), Array.Empty<object>());
            }
        }

        /// <summary>
        /// The unit's STICKY EVASION chip, or null. The speed postfix keeps at most one on a unit.
        /// </summary>
        private static Effect StickyEvasion(CombatGameState combat, AbstractActor actor)
        {
            return combat.EffectManager.GetAllEffectsTargeting(actor).LastOrDefault(effect => effect.id == "StickyEvasionToHitEffect");
        }

        private static float Penalty(Effect sticky)
        {
            return float.Parse(sticky.EffectData.statisticData.modValue, CultureInfo.InvariantCulture);
        }
    }
}
