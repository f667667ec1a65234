// Stand-in for the game's live effect: its id, its definition, who made it and whom it targets.
namespace BattleTech
{
    public class Effect
    {
        public string id;
        public EffectData EffectData;
        public ICombatant Creator;
        public ICombatant Target;
        internal System.Action revert;

        public Effect(string id, EffectData effectData, ICombatant creator, ICombatant target)
        {
            this.id = id;
            EffectData = effectData;
            Creator = creator;
            Target = target;
        }
    }
}
