// Stand-in for the game's visual representation of a unit.
using UnityEngine;

namespace BattleTech
{
    public class PilotableActorRepresentation
    {
        public object audioObject;

        public void PlayComponentCritVFX(int location) { }

        public void PlayVFX(int location, string vfxName, bool attached, Vector3 lookAtPos, bool oneShot, float duration) { }
    }
}
