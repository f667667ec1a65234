// Stand-in for the game's movement pathing of a unit.
namespace BattleTech
{
    public class Pathing
    {
        public bool HasPath { get; set; }
        public float CostLeft { get; set; }
        public float MaxCost { get; set; }
    }
}
