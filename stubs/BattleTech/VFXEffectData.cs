// Stand-in for the game's visual effect settings.
namespace BattleTech
{
    public class VFXEffectData
    {
        public string vfxName;
        public bool attachToImpactPoint;
        public int location;
        public bool isAttached;
        public bool facesAttacker;
        public bool isOneShot;
        public float duration;
    }
}
