// Stand-in for the game's weapon range tick marks around a target: one bracket pair per weapon that can fire.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SVGImporter;
using UnityEngine;

namespace BattleTech.UI
{
    public class CombatHUDWeaponTickMarks
    {
        public ICombatant Owner;
        public bool showOutOfFiringArcTargets;
        public float timeEachTickMark;
        public float maxDamage;
        public float minIndividualScale;
        public float maxIndividualScale;
        public float scaleFacingTarget;
        public GameObject[] LeftBrackets = new GameObject[0];
        public GameObject[] RightBrackets = new GameObject[0];
        public CombatHUD HUD;
        public UIManager uiManager;
        public int tickMarksShown;
        public float timeSinceLastTickMarkChange;
        public Vector3 origScale = new Vector3(1f, 1f, 1f);

        private bool ShouldShowTickMarks => Owner != null && HUD.SelectedActor != null;

        private SVGImage[] LeftBracketSVGs { get; set; } = new SVGImage[0];

        private SVGImage[] RightBracketSVGs { get; set; } = new SVGImage[0];

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateTicksShown()
        {
            List<CombatHUDWeaponSlot> slots = new List<CombatHUDWeaponSlot>();
            if (ShouldShowTickMarks)
            {
                FiringPreviewManager.PreviewInfo previewInfo = HUD.SelectionHandler.ActiveState.FiringPreview.GetPreviewInfo(Owner);
                GetValidSlots(slots, Vector3.Distance(HUD.SelectionHandler.ActiveState.PreviewPos, Owner.CurrentPosition), previewInfo.HasLOF);
            }
            // The stub switches every bracket on or off at once, while the game brings the tick
            // marks in one at a time.
            tickMarksShown = slots.Count;
            for (int i = 0; i < LeftBrackets.Length; i++)
            {
                LeftBrackets[i].SetActive(i < tickMarksShown);
                RightBrackets[i].SetActive(i < tickMarksShown);
            }
        }

        private void GetValidSlots(List<CombatHUDWeaponSlot> slots, float distance, bool hasLOF)
        {
            foreach (CombatHUDWeaponSlot slot in HUD.WeaponPanel.WeaponSlots)
            {
                if (distance <= slot.DisplayedWeapon.MaxRange && (hasLOF || slot.DisplayedWeapon.IndirectFireCapable))
                {
                    slots.Add(slot);
                }
            }
        }
    }
}
