// Stand-in for the game's mech chassis definition; FromJSON reads a def's JSON text into it.
using System.Runtime.CompilerServices;
using HBS.Collections;
using Newtonsoft.Json;

namespace BattleTech
{
    public class ChassisDef
    {
        public TagSet ChassisTags { get; set; } = new TagSet();
        public float Tonnage { get; set; }
        public int Heatsinks { get; set; }
        public float MeleeDamage { get; set; }
        public MechComponentRef[] FixedEquipment { get; set; }
        public LocationDef Head { get; set; }
        public LocationDef LeftArm { get; set; }
        public LocationDef LeftTorso { get; set; }
        public LocationDef CenterTorso { get; set; }
        public LocationDef RightTorso { get; set; }
        public LocationDef RightArm { get; set; }
        public LocationDef LeftLeg { get; set; }
        public LocationDef RightLeg { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FromJSON(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }

        public LocationDef GetLocationDef(ChassisLocations location)
        {
            switch (location)
            {
                case ChassisLocations.Head: return Head;
                case ChassisLocations.LeftArm: return LeftArm;
                case ChassisLocations.LeftTorso: return LeftTorso;
                case ChassisLocations.CenterTorso: return CenterTorso;
                case ChassisLocations.RightTorso: return RightTorso;
                case ChassisLocations.RightArm: return RightArm;
                case ChassisLocations.LeftLeg: return LeftLeg;
                case ChassisLocations.RightLeg: return RightLeg;
                default: return null;
            }
        }
    }
}
