// Stand-in for the game's shared random number source.
namespace BattleTech
{
    public class NetworkRandom
    {
        private readonly System.Random random = new System.Random();

        public float Float(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
