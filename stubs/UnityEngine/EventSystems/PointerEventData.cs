// Stand-in for the engine's pointer event: the mouse button pressed.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton
        {
            Left,
            Middle
        }

        public InputButton button;
    }
}
