// Stand-in for the game's sound events; here they play nothing.
namespace BattleTech
{
    public static class AudioEventManager
    {
        public static void PlayAudioEvent(string eventType, string eventName, object audioObject = null, object callback = null)
        {
        }
    }
}
