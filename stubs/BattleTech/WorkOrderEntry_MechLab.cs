// Stand-in for the game's mech-lab work order: the components it is working on.
using System.Collections.Generic;

namespace BattleTech
{
    public class WorkOrderEntry_MechLab
    {
        public readonly List<MechComponentRef> components = new List<MechComponentRef>();
    }
}
