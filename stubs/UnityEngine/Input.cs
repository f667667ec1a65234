// Stand-in for the engine's input state: the keys held down.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => KeysHeld.Contains(key);
    }
}
