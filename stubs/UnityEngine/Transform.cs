// Stand-in for the engine's transform: the local scale.
namespace UnityEngine
{
    public class Transform
    {
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
    }
}
