// Stand-in for the game's ammunition bin definition; its ammunition def is looked up by id in the data manager.
using System.Runtime.CompilerServices;
using BattleTech.Data;
using Newtonsoft.Json;

namespace BattleTech
{
    public class AmmunitionBoxDef : MechComponentDef
    {
        public string AmmoID { get; set; }
        public int Capacity { get; set; }
        public AmmunitionDef Ammo { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FromJSON(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }

        public void refreshAmmo(DataManager dataManager)
        {
            Ammo = dataManager.AmmoDefs.Get(AmmoID);
        }
    }
}
