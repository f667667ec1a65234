// Stand-in for the game's kinds of movement.
namespace BattleTech
{
    public enum MoveType
    {
        Walking,
        Sprinting
    }
}
