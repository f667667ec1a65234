// Stand-in for the engine plugin's vector image asset.
namespace SVGImporter
{
    public class SVGAsset
    {
    }
}
