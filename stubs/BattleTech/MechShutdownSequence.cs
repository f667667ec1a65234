// Stand-in for the game's shutdown sequence of an overheated mech.
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class MechShutdownSequence
    {
        private string instigatorGUID;

        public MechShutdownSequence(Mech mech, string instigatorGUID, int sequenceGUID, int rootSequenceGUID)
        {
            OwningMech = mech;
            this.instigatorGUID = instigatorGUID;
            SequenceGUID = sequenceGUID;
            RootSequenceGUID = rootSequenceGUID;
        }

        public Mech OwningMech { get; private set; }
        public int SequenceGUID { get; private set; }
        public int RootSequenceGUID { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckForHeatDamage() { }
    }
}
