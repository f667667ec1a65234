// Stand-in for the game's floating text message.
namespace BattleTech
{
    public class FloatieMessage : MessageCenterMessage
    {
        public enum MessageNature
        {
            Neutral,
            Debuff,
            CriticalHit,
            ComponentDestroyed
        }

        public string sourceGUID;
        public string targetGUID;
        public string text;
        public MessageNature nature;

        public FloatieMessage(string sourceGUID, string targetGUID, string text, MessageNature nature)
        {
            this.sourceGUID = sourceGUID;
            this.targetGUID = targetGUID;
            this.text = text;
            this.nature = nature;
        }
    }
}
