// Stand-in for the engine's keyboard key names.
namespace UnityEngine
{
    public enum KeyCode
    {
        LeftShift,
        RightShift
    }
}
