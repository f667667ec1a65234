// Stand-in for the game's heat sink definition.
namespace BattleTech
{
    public class HeatSinkDef : MechComponentDef
    {
    }
}
