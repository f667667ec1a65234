// Stand-in for the game's contract: its state, its override (target team and difficulty) and the game it runs in.
using System.Runtime.CompilerServices;
using BattleTech.Framework;

namespace BattleTech
{
    public class Contract
    {
        public ContractOverride Override;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginRequestResources()
        {
        }

        public enum ContractState
        {
            NotSet,
            Complete
        }

        public ContractState State;
        public GameInstance BattleTechGame;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CompleteContract(MissionResult result, bool isGoodFaithEffort) { }
    }
}
