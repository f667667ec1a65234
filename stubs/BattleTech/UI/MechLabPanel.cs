// Stand-in for the game's mech lab: the mech being edited and its location panels.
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

        // Fills every location to its caps.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnMaxArmor()
        {
            foreach (MechLabLocationWidget widget in LocationWidgets)
            {
                widget.currentArmor = widget.maxArmor;
                widget.currentRearArmor = widget.maxRearArmor;
            }
            mechInfoWidget.RefreshInfo();
        }

        public void ValidateLoadout(bool showErrors)
        {
        }
    }
}
