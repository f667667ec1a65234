// Stand-in for the lighting a mission is played in.
namespace BattleTech
{
    public enum MissionLighting
    {
        Day,
        Dawn,
        Dusk,
        Night
    }
}
