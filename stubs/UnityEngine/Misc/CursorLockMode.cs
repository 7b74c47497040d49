// Stand-in for Unity's CursorLockMode.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None,
        Locked,
        Confined,
    }
}
