// Stand-in for a contract (a mission) and the settings it is set up from.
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
    }
}
