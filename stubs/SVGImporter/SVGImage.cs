// Stand-in for the engine plugin's vector image component: its tint.
using UnityEngine;

namespace SVGImporter
{
    public class SVGImage
    {
        public Color color;
    }
}
