// Stand-in for the game's firing preview: what the selected unit could fire at, per target.
using System.Collections.Generic;

namespace BattleTech.UI
{
    public class FiringPreviewManager
    {
        public enum TargetAvailability
        {
            None,
            Available
        }

        public struct PreviewInfo
        {
            public TargetAvailability availability;
            public LineOfFireLevel LOFLevel;

            public bool IsCurrentlyAvailable => availability != TargetAvailability.None;

            public bool HasLOF => LOFLevel >= LineOfFireLevel.LOFObstructed;
        }

        public readonly Dictionary<ICombatant, PreviewInfo> previews = new Dictionary<ICombatant, PreviewInfo>();

        public PreviewInfo GetPreviewInfo(ICombatant target)
        {
            return target != null && previews.TryGetValue(target, out PreviewInfo info) ? info : default(PreviewInfo);
        }
    }
}
