// Stand-in for the game's mech-lab validation levels.
namespace BattleTech
{
    public enum MechValidationLevel
    {
    }
}
