// Stand-in for the game's campaign constants.
namespace BattleTech
{
    public class SimGameConstants
    {
        public class StoryConstants
        {
            public int MaximumDebt;
        }

        public StoryConstants Story = new StoryConstants();
    }
}
