// Stand-in for the combat's turn order.
namespace BattleTech
{
    public class TurnDirector
    {
        public bool IsInterleaved;
    }
}
