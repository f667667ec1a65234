// Stand-in for the game's sound events; here they play nothing.
namespace BattleTech
{
    public static class AudioEventManager
    {
        public static void PlayAudioEvent(string eventType, string eventName, object audioObject = null, object callback = null) { }

        public static void SetPilotVOSwitch(AudioSwitch_dialog_dark_light value, AbstractActor actor) { }

        public static void PlayPilotVO(VOEvents voEvent, AbstractActor actor, object callback = null, object data = null) { }
    }
}
