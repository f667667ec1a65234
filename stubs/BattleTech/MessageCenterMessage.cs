// Stand-in for the game's message centre message.
namespace BattleTech
{
    public class MessageCenterMessage
    {
    }
}
