// Stand-in for the game's biome and its kinds of skin.
namespace BattleTech
{
    public class Biome
    {
        public enum BIOMESKIN
        {
        }
    }
}
