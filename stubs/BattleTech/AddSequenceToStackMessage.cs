// Stand-in for the game's message that puts a sequence on the stack.
namespace BattleTech
{
    public class AddSequenceToStackMessage : MessageCenterMessage
    {
        public ShowActorInfoSequence sequence;

        public AddSequenceToStackMessage(ShowActorInfoSequence sequence)
        {
            this.sequence = sequence;
        }
    }
}
