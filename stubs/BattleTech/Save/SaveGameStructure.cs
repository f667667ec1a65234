// Stand-in for the game's save game structure.
namespace BattleTech.Save.SaveGameStructure
{
    public class SaveGameStructure
    {
    }
}
