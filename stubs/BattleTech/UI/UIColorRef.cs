// Stand-in for the game's colour reference: the colour it holds.
using UnityEngine;

namespace BattleTech.UI
{
    public class UIColorRef
    {
        public Color color;
    }
}
