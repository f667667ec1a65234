// Stand-in for the game's reference to a component in a unit's inventory: the def's id and type, its damage level,
// and the def itself once looked up in the data manager.
namespace BattleTech
{
    public class BaseComponentRef
    {
        public string ComponentDefID { get; set; }
        public ComponentType ComponentDefType { get; set; }
        public ComponentDamageLevel DamageLevel { get; set; }
        public Data.DataManager DataManager { get; set; }
        public MechComponentDef Def { get; set; }

        public BaseComponentRef() { }

        public BaseComponentRef(string componentDefID, string simGameUID, ComponentType componentType, int hardpointSlot, ComponentDamageLevel damageLevel)
        {
            ComponentDefID = componentDefID;
            ComponentDefType = componentType;
            DamageLevel = damageLevel;
        }

        public void RefreshComponentDef()
        {
            DataManager.ComponentDefs.TryGetValue(ComponentDefID, out MechComponentDef def);
            Def = def;
        }
    }
}
