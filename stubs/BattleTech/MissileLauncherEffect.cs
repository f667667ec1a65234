// Stand-in for the game's missile launcher firing effect.
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class MissileLauncherEffect
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LaunchMissile() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AllMissilesComplete() { }
    }
}
