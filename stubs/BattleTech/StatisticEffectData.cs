// Stand-in for the game's statistic effect settings: which statistic, which operation and value, on the unit or its weapons.
namespace BattleTech
{
    public class StatisticEffectData
    {
        public enum TargetCollection
        {
            NotSet,
            Weapon,
            WeaponSubtype
        }

        public string statName;
        public StatCollection.StatOperation operation;
        public string modValue;
        public string modType;
        public bool effectsPersistAfterDestruction;
        public TargetCollection targetCollection;
        public WeaponSubType targetWeaponSubType;
        public WeaponType targetWeaponType;
    }
}
