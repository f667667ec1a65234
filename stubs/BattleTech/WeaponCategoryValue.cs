// Stand-in for the game's weapon category.
namespace BattleTech
{
    public class WeaponCategoryValue
    {
    }
}
