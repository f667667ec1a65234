using System.Linq;

namespace BEXTimeline
{
    public static class PirateHelper
    {
        /// <summary>
        /// Returns the pirate faction in the settings' PiratePositions whose map position is
        /// nearest (x, y). The flag changes nothing; its one caller passes true.
        /// </summary>
        public static string GetClosestPirate(float x, float y, bool regional)
        {
            return Core.Settings.PiratePositions
                .OrderBy(pirate => (pirate.Value[0] - x) * (pirate.Value[0] - x) + (pirate.Value[1] - y) * (pirate.Value[1] - y))
                .Select(pirate => pirate.Key).FirstOrDefault();
        }
    }
}
