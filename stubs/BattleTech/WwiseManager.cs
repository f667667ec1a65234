// Stand-in for the game's sound engine front; it plays nothing.
namespace BattleTech
{
    public static class WwiseManager
    {
        public static void SetSwitch<T>(T switchValue, object audioObject) { }

        public static void PostEvent<T>(T eventValue, object audioObject, object callback = null, object data = null) { }
    }
}
