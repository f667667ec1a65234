// Stand-in for the game's movement preview status line: the kind of move previewed.
using System.Runtime.CompilerServices;
using BattleTech.UI.TMProWrapper;

namespace BattleTech.UI
{
    public class MoveStatusPreview
    {
        public LocalizableText MoveTypeText = new LocalizableText();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisplayPreviewStatus(AbstractActor actor, MoveType moveType)
        {
            MoveTypeText.SetText(moveType.ToString());
        }
    }
}
