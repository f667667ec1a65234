// Stand-in for the game's sequence that shows a floating text over a unit.
using Localize;

namespace BattleTech
{
    public class ShowActorInfoSequence
    {
        public ICombatant actor;
        public string text;
        public FloatieMessage.MessageNature nature;

        public ShowActorInfoSequence(ICombatant actor, string text, FloatieMessage.MessageNature nature, bool useCamera)
        {
            this.actor = actor;
            this.text = text;
            this.nature = nature;
        }

        public ShowActorInfoSequence(ICombatant actor, Text text, FloatieMessage.MessageNature nature, bool useCamera)
            : this(actor, text.ToString(), nature, useCamera) { }
    }
}
