// Stand-in for the game's computer-controlled team.
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class AITeam : Team
    {
        public bool IsDeferringTurn;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TurnActorProcessActivation(AbstractActor actor) { }
    }
}
