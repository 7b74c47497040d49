// Stand-in for Unity's Cursor: the visibility and lock state the game asks for.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;

        internal static void ResetState()
        {
            visible = true;
            lockState = CursorLockMode.None;
        }
    }
}
