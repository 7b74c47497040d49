// Stand-in for the Input System's InputActionReference: an asset pointing at one action.
namespace UnityEngine.InputSystem
{
    public class InputActionReference : ScriptableObject
    {
        private InputAction _action;

        public InputAction action
        {
            get { return _action; }
        }

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference._action = action;
            return reference;
        }
    }
}
