// Stand-in for the game's application object, which holds the running game.
namespace BattleTech
{
    public class UnityGameInstance
    {
        public static GameInstance BattleTechGame { get; set; }
    }
}
