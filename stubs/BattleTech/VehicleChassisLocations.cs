// Stand-in for the game's vehicle body locations.
namespace BattleTech
{
    public enum VehicleChassisLocations
    {
        None,
        Front,
        Left,
        Right,
        Rear
    }
}
