// Stand-in for the game's combat HUD: the selected unit and target, the selection and the weapon panel.
namespace BattleTech.UI
{
    public class CombatHUD
    {
        public AbstractActor SelectedActor { get; set; }

        public ICombatant SelectedTarget { get; set; }

        public CombatSelectionHandler SelectionHandler { get; set; } = new CombatSelectionHandler();

        public CombatHUDWeaponPanel WeaponPanel { get; set; } = new CombatHUDWeaponPanel();

        public void PlayAudioEvent(AudioEventList_ui audioEvent)
        {
        }

        public void OnWeaponModified()
        {
        }
    }
}
