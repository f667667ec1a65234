// Stand-in for the game's mech lab: the mech being edited and its location panels.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BattleTech.UI
{
    public class MechLabPanel
    {
        public MechDef activeMechDef;
        public MechLabLocationWidget headWidget = new MechLabLocationWidget();
        public MechLabLocationWidget centerTorsoWidget = new MechLabLocationWidget();
        public MechLabLocationWidget leftTorsoWidget = new MechLabLocationWidget();
        public MechLabLocationWidget rightTorsoWidget = new MechLabLocationWidget();
        public MechLabLocationWidget leftArmWidget = new MechLabLocationWidget();
        public MechLabLocationWidget rightArmWidget = new MechLabLocationWidget();
        public MechLabLocationWidget leftLegWidget = new MechLabLocationWidget();
        public MechLabLocationWidget rightLegWidget = new MechLabLocationWidget();

        private MechLabMechInfoWidget mechInfoWidget;

        public MechLabPanel()
        {
            mechInfoWidget = new MechLabMechInfoWidget { mechLab = this };
        }

        public IEnumerable<MechLabLocationWidget> LocationWidgets => new[] { headWidget, centerTorsoWidget, leftTorsoWidget, rightTorsoWidget, leftArmWidget, rightArmWidget, leftLegWidget, rightLegWidget };

        // Fills every location to its caps, as far as the chassis tonnage buys armour points
        // at TONNAGE_PER_ARMOR_POINT (the stand-in's mech weighs only its armour).
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnMaxArmor()
        {
            float points = MathF.Floor(activeMechDef.Chassis.Tonnage / UnityGameInstance.BattleTechGame.MechStatisticsConstants.TONNAGE_PER_ARMOR_POINT);
            foreach (MechLabLocationWidget widget in LocationWidgets)
            {
                widget.currentArmor = Math.Min(widget.maxArmor, points);
                points -= widget.currentArmor;
                widget.currentRearArmor = Math.Min(widget.maxRearArmor, points);
                points -= widget.currentRearArmor;
            }
            mechInfoWidget.RefreshInfo();
        }

        /// <summary>
        /// Empty here, so nothing is checked or shown; the game validates the mech's loadout and
        /// lists its problems.
        /// </summary>
        public void ValidateLoadout(bool showErrors)
        {
        }
    }
}
