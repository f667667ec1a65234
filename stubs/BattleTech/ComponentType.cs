// Stand-in for the game's kinds of mech component.
namespace BattleTech
{
    public enum ComponentType
    {
        NotSet,
        Weapon,
        AmmunitionBox,
        Upgrade
    }
}
