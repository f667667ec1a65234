// Stand-in for the campaign's star map: the systems reachable from each system, by system ID.
using System.Collections.Generic;

namespace BattleTech
{
    public class Starmap
    {
        public Dictionary<string, List<StarSystem>> NeighborSystems = new Dictionary<string, List<StarSystem>>();

        public List<StarSystem> GetAvailableNeighborSystem(StarSystem system)
        {
            return NeighborSystems.TryGetValue(system.ID, out List<StarSystem> neighbors) ? new List<StarSystem>(neighbors) : new List<StarSystem>();
        }
    }
}
