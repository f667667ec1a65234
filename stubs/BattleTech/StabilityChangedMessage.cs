// Stand-in for the game's message that a unit's stability changed.
namespace BattleTech
{
    public class StabilityChangedMessage : MessageCenterMessage
    {
        public string affectedObjectGuid;

        public StabilityChangedMessage(string affectedObjectGuid)
        {
            this.affectedObjectGuid = affectedObjectGuid;
        }
    }
}
