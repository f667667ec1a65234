// Stand-in for the engine's colour.
namespace UnityEngine
{
    public struct Color
    {
    }
}
