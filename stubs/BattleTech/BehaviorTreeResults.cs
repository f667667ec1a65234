// Stand-in for the game's AI behaviour node result: its state and the order it gives.
namespace BattleTech
{
    public class BehaviorTreeResults
    {
        public BehaviorNodeState nodeState;
        public OrderInfo orderInfo;
    }
}
