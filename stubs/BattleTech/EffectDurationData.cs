// Stand-in for the game's effect duration settings.
namespace BattleTech
{
    public class EffectDurationData
    {
        public int duration;
        public int stackLimit;
        public bool clearedWhenAttacked;
        public bool ticksOnActivations;
        public bool useActivationsOfTarget;
        public bool ticksOnEndOfRound;
    }
}
