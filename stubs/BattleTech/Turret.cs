// Stand-in for the game's turret unit.
namespace BattleTech
{
    public class Turret : AbstractActor
    {
        public override UnitType UnitType { get { return UnitType.Turret; } }
    }
}
