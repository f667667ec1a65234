// Stand-in for the game's message centre: published messages are kept in order.
using System.Collections.Generic;

namespace BattleTech
{
    public class MessageCenter
    {
        public readonly List<MessageCenterMessage> messages = new List<MessageCenterMessage>();

        public void PublishMessage(MessageCenterMessage message)
        {
            messages.Add(message);
        }
    }
}
