// Stand-in for the game's combat selection handler: the active selection.
namespace BattleTech.UI
{
    public class CombatSelectionHandler
    {
        public SelectionState ActiveState { get; set; } = new SelectionState();
    }
}
