// Stand-in for the game's effect manager: creates, lists and cancels effects; a statistic effect changes its target's
// statistic, or that of the target's weapons for a weapon target collection, and is reverted on cancel.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BattleTech
{
    public class EffectManager
    {
        public readonly List<Effect> effects = new List<Effect>();

        public List<Effect> CreateEffect(EffectData effectData, string sourceID, int stackItemUID, ICombatant creator, ICombatant target, WeaponHitInfo hitInfo, int attackIndex, bool skipLogging = false)
        {
            Effect effect = new Effect(sourceID, effectData, target);
            if (effectData.effectType == EffectType.StatisticEffect)
            {
                StatisticEffectData data = effectData.statisticData;
                object value = Convert.ChangeType(data.modValue, Type.GetType(data.modType), CultureInfo.InvariantCulture);
                IEnumerable<StatCollection> collections = new[] { target.StatCollection };
                if (data.targetCollection != StatisticEffectData.TargetCollection.NotSet)
                {
                    collections = (target as AbstractActor).allComponents.OfType<Weapon>()
                        .Where(w => (data.targetWeaponSubType == WeaponSubType.NotSet || w.WeaponSubType == data.targetWeaponSubType)
                            && (data.targetWeaponType == WeaponType.NotSet || w.Type == data.targetWeaponType))
                        .Select(w => w.StatCollection).ToList();
                }
                foreach (StatCollection stats in collections)
                {
                    effect.revert += stats.Modify(data.statName, data.operation, value);
                }
            }
            effects.Add(effect);
            return new List<Effect> { effect };
        }

        public List<Effect> GetAllEffectsTargeting(ICombatant target)
        {
            return effects.Where(e => e.Target == target).ToList();
        }

        public void CancelEffect(Effect e, bool skipLogging = false)
        {
            if (effects.Remove(e)) e.revert?.Invoke();
        }
    }
}
