// Stand-in for the engine's scene object: its active flag and transform.
namespace UnityEngine
{
    public class GameObject
    {
        public Transform transform = new Transform();

        public bool activeSelf { get; private set; }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }
}
