using UnityEngine.InputSystem;

// The Input System generates this class from the project's input actions; this is its plainest working form.
public class InputActions
{
    public GameplayActions Gameplay = new GameplayActions();

    public class GameplayActions
    {
        /// <summary>
        /// The binding path must match the exact string the host passes to InputSystem.Set, or the
        /// action never fires.
        /// </summary>
        public InputAction Move = new InputAction("<Gamepad>/leftStick");
        public InputAction Drop = new InputAction("<Keyboard>/space");

        public void Enable()
        {
            Move.Enable();
            Drop.Enable();
        }

        public void Disable()
        {
            Move.Disable();
            Drop.Disable();
        }
    }
}
