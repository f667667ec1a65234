// Stand-in for the engine's hold on the running game.
namespace BattleTech
{
    public static class UnityGameInstance
    {
        public static GameInstance BattleTechGame = new GameInstance();
    }
}
