// Stand-in for the game's weapon hardpoint of a location.
namespace BattleTech
{
    public class HardpointDef
    {
    }
}
