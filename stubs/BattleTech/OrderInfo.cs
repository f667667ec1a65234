// Stand-in for the game's AI order.
namespace BattleTech
{
    public class OrderInfo
    {
    }
}
