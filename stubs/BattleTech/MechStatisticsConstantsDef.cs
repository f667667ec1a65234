// Stand-in for the game's mech-lab armour constants.
namespace BattleTech
{
    public class MechStatisticsConstantsDef
    {
        public float ARMOR_PER_STEP;
        public float ARMOR_PER_TENTH_TON;
        public float TONNAGE_PER_ARMOR_POINT;
        public float ArmorAllocationRatioLeftTorso;
        public float ArmorAllocationRatioLeftTorsoRear;
        public float ArmorAllocationRatioCenterTorso;
        public float ArmorAllocationRatioCenterTorsoRear;
        public float ArmorAllocationRatioRightTorso;
        public float ArmorAllocationRatioRightTorsoRear;
    }
}
