// Stand-in for the game's HUD weapon slot: the weapon it shows, its texts, tooltip and toggle.
using System.Runtime.CompilerServices;
using BattleTech.UI.TMProWrapper;
using Localize;
using UnityEngine.EventSystems;

namespace BattleTech.UI
{
    public class CombatHUDWeaponSlot
    {
        public enum WeaponSlotType
        {
            Normal,
            Melee,
            DFA
        }

        public WeaponSlotType weaponSlotType;
        public LocalizableText WeaponText = new LocalizableText();
        public LocalizableText AmmoText = new LocalizableText();
        public LocalizableText DamageText = new LocalizableText();
        public UIToggle ToggleButton = new UIToggle();
        public CombatHUDTooltipHoverElement ToolTipHoverElement = new CombatHUDTooltipHoverElement();
        public int TargetIndex = -1;

        public CombatHUD HUD;
        public CombatGameState Combat;
        public Weapon displayedWeapon;
        public int displayedDamage;
        public int displayedHeat;
        public int modifier;

        public Weapon DisplayedWeapon => displayedWeapon;

        // The two compares right after the selection type getter are what the slot transpiler rewrites.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshDisplayedWeapon(ICombatant target = null, int? evasivePipOverride = null, bool jumping = false, bool sprinting = false)
        {
            if (displayedWeapon == null)
            {
                return;
            }
            if (HUD.SelectionHandler.ActiveState.SelectionType == SelectionType.Melee)
            {
                UpdateMeleeWeapon();
            }
            else if (HUD.SelectionHandler.ActiveState.SelectionType == SelectionType.DFASelect)
            {
                UpdateDFAWeapon();
            }
            else
            {
                displayedDamage = (int)displayedWeapon.DamagePerShotAdjusted();
                displayedHeat = (int)displayedWeapon.HeatGenerated;
            }
            SetHitChance(target);
            GenerateToolTipStrings();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateToolTipsFiring(ICombatant target)
        {
            // The stub only clears the list; the game fills it with the to-hit modifier lines for
            // the target.
            ToolTipHoverElement.DebuffStrings.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPointerUp(CombatHUDWeaponSlot slot, CombatGameState combat, PointerEventData eventData)
        {
            ToggleButton.isChecked = !ToggleButton.isChecked;
        }

        /// <summary>
        /// Empty here, so no hit chance is shown; the game's slot displays the chance to hit the
        /// target.
        /// </summary>
        public void SetHitChance(ICombatant target)
        {
        }

        private void UpdateMeleeWeapon()
        {
        }

        private void UpdateDFAWeapon()
        {
        }

        private void GenerateToolTipStrings()
        {
            if (HUD.SelectedTarget != null)
            {
                UpdateToolTipsFiring(HUD.SelectedTarget);
            }
        }

        private void AddToolTipDetail(string description, int modifier)
        {
            if (modifier != 0)
            {
                ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:+0;-0}", description, modifier));
            }
        }
    }
}
