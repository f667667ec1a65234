// Stand-in for the system panel's active faction widget.
namespace BattleTech.UI
{
    public class SGNavigationActiveFactionWidget
    {
    }
}
