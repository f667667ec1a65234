using System;

namespace Extended_CE.Functionality
{
    /// <summary>
    /// Tabletop hit chances: a pilot's skill as a tabletop target number, and the chance that
    /// 2d6 reaches a target number raised by the modifiers, one step on the roll per point.
    /// </summary>
    public static class HBSToTabletop
    {
        /// <summary>
        /// Ways of rolling 2, 3, ... 12 on 2d6, out of 36.
        /// </summary>
        private static readonly int[] WaysToRoll = { 1, 2, 3, 4, 5, 6, 5, 4, 3, 2, 1 };

        /// <summary>
        /// Maps the game's skill 1 to 10 evenly onto the tabletop skill 8 to 0: 1 gives 8, 5
        /// gives 4, 10 gives 0. A better pilot needs a lower roll.
        /// </summary>
        public static int GetTTSkillFromHBSSkill(int hbsSkill)
        {
            return (int)Math.Round((10 - hbsSkill) * 8 / 9f);
        }

        /// <summary>
        /// The chance that 2d6 rolls ttSkill + modifier or more. A target above 12 gives 0 and
        /// one of 2 or less gives 1. Example: skill 4 with +2 needs 6 or more, 26 rolls in 36.
        /// </summary>
        public static float GetTTRollChance(int ttSkill, int modifier)
        {
            int ways = 0;
            for (int roll = Math.Max(2, ttSkill + modifier); roll <= 12; roll++)
            {
                ways += WaysToRoll[roll - 2];
            }
            return ways / 36f;
        }
    }
}
