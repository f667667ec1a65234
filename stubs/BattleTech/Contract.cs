// Stand-in for the game's contract: its state, its override (target team and difficulty) and the game it runs in.
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class Contract
    {
        public enum ContractState
        {
            NotSet,
            Complete
        }

        public ContractState State { get; set; }
        public ContractOverride Override { get; set; }
        public GameInstance BattleTechGame { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CompleteContract(MissionResult result, bool isGoodFaithEffort) { }
    }
}
