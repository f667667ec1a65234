// Stand-in for the game's active combat selection: its kind, preview position and firing preview.
using UnityEngine;

namespace BattleTech.UI
{
    public class SelectionState
    {
        public SelectionType SelectionType { get; set; }

        public bool ConsumesFiring { get; set; }

        public Vector3 PreviewPos { get; set; }

        public ICombatant FacingEnemy { get; set; }

        public FiringPreviewManager FiringPreview { get; set; } = new FiringPreviewManager();
    }
}
