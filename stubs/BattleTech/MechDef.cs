// Stand-in for the game's mech definition; FromJSON reads a def's JSON text into it.
using System.Runtime.CompilerServices;
using BattleTech.Data;
using HBS.Collections;
using Newtonsoft.Json;

namespace BattleTech
{
    public class MechDef
    {
        public DescriptionDef Description { get; set; } = new DescriptionDef();
        public ChassisDef Chassis { get; set; }
        public TagSet MechTags { get; set; } = new TagSet();
        public MechComponentRef[] Inventory { get; set; }
        public LocationLoadoutDef Head { get; set; }
        public LocationLoadoutDef LeftArm { get; set; }
        public LocationLoadoutDef LeftTorso { get; set; }
        public LocationLoadoutDef CenterTorso { get; set; }
        public LocationLoadoutDef RightTorso { get; set; }
        public LocationLoadoutDef RightArm { get; set; }
        public LocationLoadoutDef LeftLeg { get; set; }
        public LocationLoadoutDef RightLeg { get; set; }

        [JsonIgnore]
        public DataManager DataManager { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FromJSON(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }

        public LocationDef GetChassisLocationDef(ChassisLocations location)
        {
            return Chassis.GetLocationDef(location);
        }
    }
}
