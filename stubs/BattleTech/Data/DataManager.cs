// Stand-in for the game's loaded definitions.
namespace BattleTech.Data
{
    public class DataManager
    {
        public DictionaryStore<FactionDef> Factions = new DictionaryStore<FactionDef>();
    }
}
