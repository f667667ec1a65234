// Stand-in for the game's missile launcher firing effect: it launches its weapon's missiles one by one.
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class MissileLauncherEffect
    {
        public Weapon weapon;
        public int missileCount;
        public int missilesLaunched;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LaunchMissile()
        {
            missilesLaunched++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AllMissilesComplete()
        {
            return missilesLaunched >= missileCount;
        }
    }
}
