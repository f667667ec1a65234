// Stand-in for the game's live effect: its id, its definition and whom it targets.
namespace BattleTech
{
    public class Effect
    {
        public string id;
        public EffectData EffectData;
        public ICombatant Target;
        internal System.Action revert;

        public Effect(string id, EffectData effectData, ICombatant target)
        {
            this.id = id;
            EffectData = effectData;
            Target = target;
        }
    }
}
